/*
 * Adds a database data source. Perform passes a Database-typed top-level SourceInformation to
 * SharedSourceGenerationHelper.Generate, reports any exception in an error box, and then refreshes
 * the browser's selected tree.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddDatabaseConnection : DbBrowserCommandBase
{
    /// <summary>
    /// Name given to the top-level SourceInformation handed to the generator.
    /// </summary>
    private const string DatabaseSource = "_DatabaseSource_";
    public DbBrowserCommandAddDatabaseConnection()
    {
        Descriptor = Commands.AtlAddNewDatabaseTable;
        var mainImage = IconManager.GetImage(Images.ChangeDatabaseConnection);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            SharedSourceGenerationHelper.Generate(new SourceInformation() { Name = DatabaseSource, SourceType = SourceType.Database });
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }

        // Runs even after a failed generation; the returned task is not awaited.
        DataSourceBrowserControl.SelectedControlTree.RefreshAsync();
    }
}
