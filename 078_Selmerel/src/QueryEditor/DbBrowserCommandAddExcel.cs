/*
 * Adds an Excel data source. Perform sends an Excel-typed top-level SourceInformation to
 * SharedSourceGenerationHelper.Generate, shows any exception in an error box, and then refreshes
 * the browser's selected tree.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddExcel : DbBrowserCommandBase
{
    public DbBrowserCommandAddExcel()
    {
        Descriptor = Commands.AtlAddNewExcelDataset;
        var mainImage = IconManager.GetImage(Images.XlsxFile);
        ToolbarImage = MenuImage = mainImage;
    }

    /// <summary>
    /// Returns true regardless of whether a DbBrowserControl exists.
    /// </summary>
    public override bool Enabled => true;

    protected override void Perform()
    {
        var topLevelSource = new SourceInformation() { Name = "_ExcelSource_", SourceType = SourceType.Excel };
        
        try
        {
            SharedSourceGenerationHelper.Generate(topLevelSource);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }

        // Reached after success or after the error box; the task is not awaited.
        DataSourceBrowserControl.SelectedControlTree.RefreshAsync();
    }
}
