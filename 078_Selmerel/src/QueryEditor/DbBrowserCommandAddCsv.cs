/*
 * Adds a delimited (CSV) data source from the browser. Perform hands a Delimited top-level
 * SourceInformation to SharedSourceGenerationHelper.Generate and shows any exception in an error
 * box. It then refreshes the browser's selected tree.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddCsv : DbBrowserCommandBase
{
    public DbBrowserCommandAddCsv()
    {
        Descriptor = Commands.AtlAddNewCSVDataset;
        var mainImage = IconManager.GetImage(Images.CsvFile);
        MenuImage = ToolbarImage = mainImage;
    }

    /// <summary>
    /// Returns true in every state, overriding the base rule that a DbBrowserControl must exist.
    /// </summary>
    public override bool Enabled => true;

    protected override void Perform()
    {
        var topLevelSource = new SourceInformation() { Name = "_DelimitedSource_", SourceType = SourceType.Delimited };

        try
        {
            SharedSourceGenerationHelper.Generate(topLevelSource);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }

        // The refresh runs whether or not generation threw, and its task is not awaited.
        DataSourceBrowserControl.SelectedControlTree.RefreshAsync();
    }
}
