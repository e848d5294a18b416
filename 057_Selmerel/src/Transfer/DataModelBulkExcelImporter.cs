/*
 * Imports several entity tables into one data model as a single task. The task info XML is read
 * into bulk options, and each entity goes through the shared single-entity import. The model is
 * then verified and forward engineered. The task result is the same options written back to XML.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public class DataModelBulkExcelImporter : DataModelFileSourceImporter
{
    private DataModelImportFileBulkOptions BulkOptions => (DataModelImportFileBulkOptions) Options;

    public DataModelBulkExcelImporter(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData) : base(context, itemData)
    {
        Options = XmlConverter.XmlToClassObject<DataModelImportFileBulkOptions>(itemData.TaskInfo);
    }

    public override string GetTaskResultXml()
    {
        var xml = XmlConverter.ClassObjectToXml(BulkOptions);

        return xml;
    }

    public override void StartTask()
    {
        RaiseProgressEvent(Localizable.Messages.ImportingFileSourceToDataModel.Text, false);

        BulkOptions.DataModelEntities.ForEach(ImportFileToDataModel);

        RaiseProgressEvent(Localizable.Messages.VerifyingDataModelForForwardEngineering.Text, false);
        VerifyForFE();

        RaiseProgressEvent(Localizable.Messages.ForwardEngineeringDataModel.Text, false);

        // No names are passed, so the base method receives null.
        ForwardEngineerDataModel();
    }
}
