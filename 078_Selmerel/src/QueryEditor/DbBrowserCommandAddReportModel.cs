/*
 * Adds a report model data source. Perform sends a ReportModel-typed SourceInformation to
 * SharedSourceGenerationHelper.Generate and then refreshes the browser's selected tree. Its menu
 * and tooltip text come from the AddReportModel string.
 */
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddReportModel : DbBrowserCommandBase
{
    public DbBrowserCommandAddReportModel()
    {
        // Builds the descriptor inline from one string used for both menu text and tooltip.
        Descriptor = new LocalizableCommand
        {
            MenuItemText = Strings.AddReportModel,
            TooltipText = Strings.AddReportModel
        };

        var mainImage = IconManager.GetImage(Images.ReportMinerFile);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        var topLevelSource = new SourceInformation() { Name = "_ReportModel_", SourceType = SourceType.ReportModel };
        // There is no catch here, so an exception from Generate leaves Perform and the tree
        // refresh does not run.
        SharedSourceGenerationHelper.Generate(topLevelSource);

        DataSourceBrowserControl.SelectedControlTree.RefreshAsync();
    }
}
