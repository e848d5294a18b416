/*
 * Imports a fixed-length text file into the data model through the shared import-source flow.
 * CreateFileAction makes a hidden action with fixed-length settings tied to the model's database
 * info and hides its config-parameter and general option pages. CreateSourceAction converts those
 * settings into a dataflow fixed source.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModel2CommandImportFixedLength : DataModel2CommandImportSource
{
    public DataModel2CommandImportFixedLength()
    {
        Descriptor = Localizable.Commands.ImportFixedLengthFile;
        ImageSource image = IconManager.GetImage(Localizable.Images.FixedSource16);

        MenuImage = image;
        ToolbarImage = image;
    }

    protected override FlowDocumentItemAction CreateFileAction()
    {
        var mainFlowAction = new DataModelItemDataSourceFixedLength
        {
            Name = "FixedSourceDataModel",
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
        var dmFixedSource = (DataModelItemDataSourceFixedLength)flowItemData;
        // Besides name, path, layout and header flags, this conversion carries over database info,
        // entity name, the unique-header flag and the comment. The delimited and Excel conversions
        // do not copy these.
        return new DataflowItemDataSourceFixed
        {
            Name = dmFixedSource.Name,
            DbInfo = dmFixedSource.DbInfo,
            FilePath = dmFixedSource.FilePath,
            Layout = dmFixedSource.Layout,
            EntityName = dmFixedSource.EntityName,
            FirstRowContainsHeaders = dmFixedSource.FirstRowContainsHeaders,
            ISupportUniqueHeaders = dmFixedSource.ISupportUniqueHeaders,
            MakeAllFieldsAsStringInBuildLayout = dmFixedSource.MakeAllFieldsAsStringInBuildLayout,
            Comment = dmFixedSource.Comment,
        };
    }
}
