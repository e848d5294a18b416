/*
 * Builds the baseline dataflow for a REST test case by adding an XML destination that receives the
 * REST action's response. AddSpecificMaps generates an XML schema from the REST output for that
 * destination and maps the whole response recursively into it. The output path and document name
 * are virtual, so the regression builder can send the response to a different file.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;

namespace Selmerel.DataTransfer
{
    public class RestTestFlowBuilderBaseline : RestTestFlowBuilderBase
    {
        public RestTestFlowBuilderBaseline(TestCaseDocumentRestApi sourceDocument) : base(sourceDocument)
        {

        }

        protected override void AddSpecificActions(DataflowDocument document)
        {
            AddXmlDestinationAction(document);
        }

        private void AddXmlDestinationAction(DataflowDocument document)
        {
            // The destination's schema is generated from the mapped source rather than read from
            // an existing file.
            var destAction = AddAction(document, "XmlDest", STR_BaselineDestName);
            ((destAction.ItemData as DataflowItemDataDestinationXml).Layout.WriterOptions as XmlWriterOptions).SchemaOption = SchemaOption.GenerateFromSource;
            SetBaselineOutputFilePath(destAction.ItemData as DataflowItemDataDestinationXml);
        }

        /// <summary>
        /// Baseline runs write the response to the baseline file, which the regression flow later
        /// reads back as its reference.
        /// </summary>
        protected virtual void SetBaselineOutputFilePath(DataflowItemDataDestinationXml itemData)
        {
            itemData.FilePath = GetBaselineFilePath();
        }

        private void MapToBaselineResult(DataflowDocument document, FlowDocumentItemAction sourceAction, FlowDocumentItemAction destAction)
        {
            var sourceMeta = (sourceAction.ItemData as DataflowItemDataRestOpenApi).OutboundMeta;
            var destMeta = (destAction.ItemData as DataflowItemDataDestinationXml).InboundMeta;

            var maps = CreateRecursiveMap(sourceMeta, sourceAction.Name, destAction.Name ?? "", false);
            foreach (var map in maps)
            {
                document.Maps.Add(map);
            }
        }

        protected override void AddSpecificMaps(DataflowDocument document)
        {
            var destAction = document.Actions[STR_BaselineDestName];
            var sourceAction = document.Actions[STR_RestActionName];

            var destItemData = destAction.ItemData as DataflowItemDataDestinationXml;
            var sourceItemData = sourceAction.ItemData as DataflowItemDataRestOpenApi;

            // The schema is generated before the maps are created, at GetSchemaFilePath, the same
            // path the regression flow's XML source reads.
            GenerateSchema(sourceAction.Name, sourceItemData.OutboundMeta, destItemData, GetSchemaFilePath(), false);
            MapToBaselineResult(document, sourceAction, destAction);
        }

        /// <summary>
        /// Example: a source named Orders.xml gives Orders_Baseline followed by the dataflow file
        /// extension.
        /// </summary>
        protected override string GetGeneratedDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_SourceDocument.Name) + "_Baseline" + FileType.Df.GetExtention();
        }
    }
}
