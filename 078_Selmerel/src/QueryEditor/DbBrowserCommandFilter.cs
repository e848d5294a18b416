/*
 * Checkable menu commands that filter the data source tree by source view. Each instance holds one
 * SourceView, and the commands share the SourceFilter check group. Perform sets the selected
 * tree's CurrentView and rebuilds the tree. Checked compares the instance's view with the static
 * FilterView from the base class.
 */
using Selmerel.Core;
using Selmerel.BaseControls.IDE;
using Selmerel.Dataprep;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandFilter : DbBrowserCommandBase
{
    /// <summary>
    /// Readonly and set only by the second constructor; the parameterless one keeps the enum
    /// default.
    /// </summary>
    private readonly SourceView View;
    public DbBrowserCommandFilter()
    {
        // Init is safe to call first here because View keeps its default.
        Init();
        Descriptor = new LocalizableCommand { MenuItemText = Strings.FilterSource};
    }

    public DbBrowserCommandFilter(SourceView type)
    {
        // View must be assigned before Init, because Init picks the image from View.
        View = type;
        // The menu text is the view's description followed by Sources.
        Descriptor = new LocalizableCommand { MenuItemText = $"{type.GetDescription()} Sources" };
        Init();
    }

    public override bool Enabled => true;

    /// <summary>
    /// Reads the shared static FilterView, not the tree's CurrentView that Perform sets.
    /// </summary>
    public override bool Checked => FilterView == View;

    private void Init()
    {
        IsCheckable = true;
        CheckGroupName = "SourceFilter";
        Category = "Filter";

        // Each known view maps to its file-type icon, and any other value falls back to the filter
        // icon.
        var mainImage = View switch
        {
            SourceView.Excel => IconManager.GetImage(Selmerel.Localization.Localizable.Images.XlsxFile),
            SourceView.Delimited => IconManager.GetImage(Localization.Localizable.Images.CsvFile),
            SourceView.ReportModel => IconManager.GetImage(Localization.Localizable.Images.ReportMinerFile),
            SourceView.Dataprep => IconManager.GetImage(Localization.Localizable.Images.DataPrep),
            SourceView.Database => IconManager.GetImage(Localization.Localizable.Images.Database16),
            _ => IconManager.GetImage(Localization.Localizable.Images.FilterIcon)
        };

        MenuImage = mainImage;
        ToolbarImage = mainImage;
    }

    protected override void Perform()
    {
        // Nothing happens unless the selected tree is a DataSourceTreeBaseWPF.
        if (DataSourceBrowserControl.SelectedControlTree is DataSourceTreeBaseWPF tree)
        {
            tree.CurrentView = View;
            tree.BuildTree();
        }
    }
}
