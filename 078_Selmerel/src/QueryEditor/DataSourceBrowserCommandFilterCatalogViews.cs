/*
 * Switches the resource catalog tree among its views (artifact type, artifact namespace, project
 * catalog or a default) as a checkable menu and toolbar command. Each instance is bound to one
 * view value. The constructor picks the localized descriptor for that view, and Init sets the
 * shared name, check group, category and icon. Checked compares the bound view with the view of
 * the currently selected tree, and Perform sets that tree's CurrentView and asks it to refresh.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DataSourceBrowserCommandFilterCatalogViews : DbBrowserCommandBase
{
    /// <summary>
    /// The view this command selects; it is readonly and assigned only in the view constructor, so
    /// the parameterless constructor leaves it at the enum's default value.
    /// </summary>
    private readonly DataSourceBrowserResourceCatalogTreeView View;
    public override bool Enabled => true;
    public override bool Checked => IsViewSelected();

    public DataSourceBrowserCommandFilterCatalogViews()
    {
        Descriptor = Localizable.Commands.DataSourceBrowserCommandFilterCatalogViews;
        Init();
    }

    public DataSourceBrowserCommandFilterCatalogViews(DataSourceBrowserResourceCatalogTreeView view, bool filterIcon = false)
    {
        Descriptor = GetCatalogViewCommand(view);
        View = view;
        Init();

        // The filter icon replaces whatever image Init chose from the view, because it is set
        // after Init has run.
        if (filterIcon)
        {
            var image = IconManager.GetImage(Localizable.Images.FilterIcon);
            MenuImage = image;
            ToolbarImage = image;
        }
    }

    private void Init()
    {
        Name = nameof(DataSourceBrowserCommandFilterCatalogViews);
        IsCheckable = true;
        // Every instance uses the class name as its group, so all view commands belong to one
        // check group.
        CheckGroupName = nameof(DataSourceBrowserCommandFilterCatalogViews);
        Category = Localizable.Strings.TreeResourceFilter;

        ImageSource image = View switch
        {
            DataSourceBrowserResourceCatalogTreeView.ArtifactType => IconManager.GetImage(Localizable.Images.Catalog),
            DataSourceBrowserResourceCatalogTreeView.ArtifactNamespace => IconManager.GetImage(Localizable.Images.Catalog),
            _ => IconManager.GetImage(Localizable.Images.FilterIcon)
        };

        MenuImage = image;
        ToolbarImage = image;
    }

    private LocalizableCommand GetCatalogViewCommand(DataSourceBrowserResourceCatalogTreeView view)
    {
        return view switch
        {
            DataSourceBrowserResourceCatalogTreeView.ArtifactType => Localizable.Commands.DataSourceBrowserCommandFilterCatalogArtifactTypeView,
            DataSourceBrowserResourceCatalogTreeView.ArtifactNamespace => Localizable.Commands.DataSourceBrowserCommandFilterCatalogNamespaceView,
            DataSourceBrowserResourceCatalogTreeView.ProjectCatalog => Localizable.Commands.DataSourceBrowserCommandFilterProjectCatalogView,
            _ => Localizable.Commands.DataSourceBrowserCommandFilterCatalogViews
        };
    }

    protected override void Perform()
    {
        if (DataSourceBrowserControl.SelectedControlTree is ResourceCatalogTreeWPF tree)
        {
            tree.CurrentView = View;
            tree.RefreshAsync(false);
        }
    }

    private bool IsViewSelected()
    {
        return DataSourceBrowserControl.SelectedControlTree is ResourceCatalogTreeWPF tree && tree.CurrentView == View;
    }
}
