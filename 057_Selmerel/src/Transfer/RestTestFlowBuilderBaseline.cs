/*
 * Baseline variant of the REST test flow: it routes the REST call's output into an XML destination
 * file under the regression folder. AddSpecificMaps first writes the output schema from the REST
 * action's outbound meta, then maps each output path onto the destination. Its flow file is named
 * after the test document with a _Baseline suffix.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class RestTestFlowBuilderBaseline : RestTestFlowBuilderBase
    {
        public RestTestFlowBuilderBaseline(TestCaseDocumentRestApi sourceDocument) : base(sourceDocument) { }

        protected override void AddSpecificActions(DataflowDocument document)
        {
            AddXmlDestinationAction(document);
        }
        private void AddXmlDestinationAction(DataflowDocument document)
        {
            var xmlParser = AddAction(document, "XmlDest", STR_BaselineDestName);
            var readerOptions = (xmlParser.ItemData as DataflowItemDataDestinationXml).Layout.WriterOptions as XmlWriterOptions;
            // The XML destination generates its schema from the source, while AddSpecificMaps also
            // sets its schema file explicitly through GenerateSchema.
            readerOptions.SchemaOption = SchemaOption.GenerateFromSource;
            SetBaselineOutputFilePath(xmlParser.ItemData as DataflowItemDataDestinationXml);

        }

        protected virtual void SetBaselineOutputFilePath(DataflowItemDataDestinationXml itemData)
        {
            itemData.FilePath = GetBaselineFilePath();
        }

        private void MapToBaselineResult(DataflowDocument document, FlowDocumentItemAction sourceAction, FlowDocumentItemAction destAction)
        {
            var sourceMeta = (sourceAction.ItemData as DataflowItemDataRestOpenApi).OutboundMeta;
            var destMeta = (destAction.ItemData as DataflowItemDataDestinationXml).InboundMeta;

            // Maps without stripping $ or skipping an item level, so output paths are copied to
            // the destination as they are.
            var maps = CreateRecursiveMap(sourceMeta, sourceAction.Name, destAction.Name ?? "");

            foreach (var map in maps)
            {
                document.Maps.Add(map);
            }
        }

        protected override void AddSpecificMaps(DataflowDocument document)
        {
            var destination = document.Actions[STR_BaselineDestName];
            var sourceAction = document.Actions[STR_RestActionName];
            var destItem = destination.ItemData as DataflowItemDataDestinationXml;
            var sourceRestItemData = sourceAction.ItemData as DataflowItemDataRestOpenApi;
            // Schema generation here leaves arrays unwrapped (modifyArray false), unlike the input
            // parser schema.
            GenerateSchema(sourceAction.Name, sourceRestItemData.OutboundMeta, destItem, GetSchemaFilePath());
            MapToBaselineResult(document, sourceAction, destination);
        }

        protected override string GetGeneratedDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_SourceDocument.Name) + "_" + STR_Baseline + FileTypesExtensionMethods.GetExtention(FileType.Df);
        }
    }
}
