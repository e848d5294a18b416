/*
 * Imports a delimited text file into the data model through the shared import-source flow.
 * CreateFileAction makes a hidden action that holds delimited-source settings bound to the model's
 * database info. CreateSourceAction converts those settings into a dataflow delimited source that
 * carries the same header, typing, delimiter, layout and file path values.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModel2CommandImportDelimited : DataModel2CommandImportSource
{
    public DataModel2CommandImportDelimited()
    {
        Descriptor = Localizable.Commands.ImportDelimitedFile;
        ImageSource image = IconManager.GetImage(Localizable.Images.ImportFromCSV16);

        MenuImage = image;
        ToolbarImage = image;
    }

    protected override FlowDocumentItemAction CreateFileAction()
    {
        var mainFlowAction = new DataModelItemDataSourceDelimited
        {
            Name = "DelimitedSourceDataModel",
            DbInfo = DbInfo
        };
        return new FlowDocumentItemAction(mainFlowAction.Name, mainFlowAction.Name)
        {
            ItemData = mainFlowAction,
            ActionTemplate =
            {
                HideConfigParamOptions = true,
                HideGeneralOptions = true
            },
            IsHidden = true
        };
    }

    protected override DataflowItemDataSourceFile CreateSourceAction(DataflowItemDataBase flowItemData)
    {
        var dmDelimitedSource = (DataModelItemDataSourceDelimited)flowItemData;
        // A null input still produces a source. Its flags default to false, the delimiter to an
        // empty string, and the layout, options and path to null. A non-null item of another type
        // fails at the cast instead.
        return new DataflowItemDataSourceDelimited
        {
            Name = "DelimitedSource",
            FirstRowContainsHeaders = dmDelimitedSource?.FirstRowContainsHeaders ?? false,
            MakeAllFieldsAsStringInBuildLayout = dmDelimitedSource?.MakeAllFieldsAsStringInBuildLayout ?? false,
            FieldDelimiter = dmDelimitedSource?.FieldDelimiter ?? string.Empty,
            IsDynamicLayout = dmDelimitedSource?.IsDynamicLayout ?? false,
            DynamicLayoutOptions = dmDelimitedSource?.DynamicLayoutOptions,
            Layout = dmDelimitedSource?.Layout,
            FilePath = dmDelimitedSource?.FilePath,
        };
    }
}
