/*
 * Imports an Excel worksheet into the data model through the shared import-source flow.
 * CreateSourceAction converts the model-side Excel settings into a dataflow Excel source, and
 * CreateFileAction creates the hidden action that holds those settings with the model's database
 * info.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModel2CommandImportExcel : DataModel2CommandImportSource
{
    public DataModel2CommandImportExcel()
    {
        Descriptor = Localizable.Commands.ImportExcelFile;
        ImageSource image = IconManager.GetImage(Localizable.Images.Excel16);

        MenuImage = image;
        ToolbarImage = image;
    }

    protected override DataflowItemDataSourceFile CreateSourceAction(DataflowItemDataBase flowItemData)
    {
        // The cast requires model-side Excel settings. Each property is then read directly, and
        // the new source takes the incoming item's name.
        var dmExcelSource = (DataModelItemDataSourceExcel)flowItemData;
        return new DataflowItemDataSourceExcel
        {
            FirstRowContainsHeaders = dmExcelSource.FirstRowContainsHeaders,
            MakeAllFieldsAsStringInBuildLayout = dmExcelSource.MakeAllFieldsAsStringInBuildLayout,
            Worksheet = dmExcelSource.Worksheet,
            DisplayName = dmExcelSource.DisplayName,
            IsDynamicLayout= dmExcelSource.IsDynamicLayout,
            DynamicLayoutOptions = dmExcelSource.DynamicLayoutOptions,
            Name = flowItemData.Name,
            Layout = dmExcelSource.Layout
        };
    }

    protected override FlowDocumentItemAction CreateFileAction()
    {
        var dmExcel = new DataModelItemDataSourceExcel
        {
            Name = "ExcelSourceDataModel",
            DbInfo = DbInfo
        };
        // The nested initializer changes the existing template, hiding its config-parameter and
        // general option pages.
        return new FlowDocumentItemAction(dmExcel.Name,dmExcel.Name)
        {
            ItemData = dmExcel,
            ActionTemplate =
            {
                HideConfigParamOptions = true,
                HideGeneralOptions = true
            },
            IsHidden = true
        };
    }
}
