/*
 * Bulk-imports Excel data into the data model through the shared import-source flow. The action it
 * creates holds bulk Excel settings. It is built with the parameterless constructor and is neither
 * marked hidden nor given hidden template options. Conversion copies the settings into a dataflow
 * Excel source and builds that source's layout before returning it.
 */
using System.Windows.Media;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModel2CommandImportExcelBulk : DataModel2CommandImportSource
{
    public DataModel2CommandImportExcelBulk()
    {
        Descriptor = Localizable.Commands.ImportExcelBulk;
        ImageSource image = IconManager.GetImage(Localizable.Images.Excel16);

        MenuImage = image;
        ToolbarImage = image;
    }

    protected override FlowDocumentItemAction CreateFileAction()
    {
        var action = new FlowDocumentItemAction
        {
            ItemData = new DataModelItemDataBulkExcelSource
            {
                Name = "ExcelSourceDataBulk",
                DbInfo = DbInfo,
            },
        };
        // Template name and action name are set from the item data's name after construction,
        // because the parameterless constructor receives neither.
        action.ActionTemplateName = action.ItemData.Name;
        action.Name = action.ItemData.Name;
        return action;
    }

    protected override DataflowItemDataSourceFile CreateSourceAction(DataflowItemDataBase flowItemData)
    {
        var dmExcelSource = (DataModelItemDataBulkExcelSource)flowItemData;
        var sourceFlowItem = new DataflowItemDataSourceExcel
        {
            Name = flowItemData.Name,
            FirstRowContainsHeaders = dmExcelSource.FirstRowContainsHeaders,
            MakeAllFieldsAsStringInBuildLayout = dmExcelSource.MakeAllFieldsAsStringInBuildLayout,
            Worksheet = dmExcelSource.Worksheet,
            DisplayName = dmExcelSource.DisplayName,
            IsDynamicLayout = dmExcelSource.IsDynamicLayout,
            DynamicLayoutOptions = dmExcelSource.DynamicLayoutOptions,
            Layout = dmExcelSource.Layout,
        };

        // The layout is built on the new source right away, with a null argument, before it is
        // returned; the single-sheet Excel command does not do this.
        sourceFlowItem.BuildLayout(null);

        return sourceFlowItem;
    }
}
