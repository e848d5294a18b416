/*
 * Extends the baseline flow into a regression flow that compares a fresh REST response with the
 * stored baseline. It keeps the inherited XML destination, now pointed at a separate response
 * file. It adds a reconcile action, an XML source that reads the baseline file with its schema, a
 * constant value and an XML destination for the comparison result. The maps feed the current REST
 * output into reconcile input Input_2 and the baseline data into Input_1, both keyed by the same
 * constant, and send the reconcile output to the result file under a schema generated from it.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;

namespace Selmerel.DataTransfer
{    public class RestTestFlowBuilderRegression : RestTestFlowBuilderBaseline
    {
        /// <summary>
        /// Names of the two reconcile inputs, the Output object of the REST and XML sources, and
        /// suffixes for the generated result files.
        /// </summary>
        private const string STR_Input1 = "Input_1";
        private const string STR_Input2 = "Input_2";
        private const string STR_Output = "Output";
        private const string STR_RegressionResponseSchema = "ResultSchema";
        private const string STR_RegressionResult = "RegressionResult";

        public RestTestFlowBuilderRegression(TestCaseDocumentRestApi sourceDocument) : base(sourceDocument)
        {

        }

        /// <summary>
        /// Base actions are added first; every action added here is later looked up by name in
        /// AddSpecificMaps.
        /// </summary>
        protected override void AddSpecificActions(DataflowDocument document)
        {
            base.AddSpecificActions(document);
            AddReconcileAction(document);
            AddXmlSourceAction(document);
            AddConstantForId(document);
            AddRegressionResult(document);
        }

        /// <summary>
        /// Base maps come first, then the steps below, each of which looks up the actions added in
        /// AddSpecificActions by name.
        /// </summary>
        protected override void AddSpecificMaps(DataflowDocument document)
        {
            base.AddSpecificMaps(document);
            MapRestToReconcile(document);
            MapXmlToReconcile(document);
            MapConstantKey(document);
            MapRegressionResult(document);
        }

        /// <summary>
        /// Shapes reconcile input Input_2. It first adds a primary-key element copied from the
        /// constant's first element, then every object under the REST action's Output, added
        /// recursively as a single instance. Last come recursive maps from REST Output onto
        /// Input_2.
        /// </summary>
        private void MapRestToReconcile(DataflowDocument document)
        {
            var restActionName = document.Actions[STR_RestActionName];
            var restItemData = (DataflowItemDataRestOpenApi)restActionName.ItemData;
            var reconcileAction = document.Actions[STR_ReconcileName];
            var constId = (DataflowItemDataConstantValueMap)document.Actions[STR_ConstId].ItemData;
            var reconcileItemData = (DataflowItemDataReconcile)reconcileAction.ItemData;
            var pathOfReferencedId = reconcileAction.Name + ".Input_2";
            var referencedId = reconcileItemData.AddElement(pathOfReferencedId, constId.OutboundMeta.Elements[0], null);
            ((IMetaElementWithSettableKey)referencedId).IsPrimaryKey = true;

            foreach (IMetaObject obj in restItemData.OutboundMeta.Referenced[STR_Output].Referenced)
            {
                reconcileItemData.AddObject(reconcileAction.Name + ".Input_2", obj, new AddObjectOptions { IsCollection = false, IsRecursive = true });
            }

            var maps = CreateRecursiveMap(
                restItemData.OutboundMeta.Referenced[STR_Output],
                restActionName.Name + ".Output",
                reconcileAction.Name + ".Input_2");
            foreach (var map in maps)
            {
                document.AddMap(map);
            }
        }

        /// <summary>
        /// Baseline-side counterpart of MapRestToReconcile: the key element and the objects of the
        /// XML source's Output go into Input_1, with recursive maps from the XML source.
        /// </summary>
        private void MapXmlToReconcile(DataflowDocument document)
        {
            var openApiAction = document.Actions[STR_RestActionName];
            var openApi = openApiAction.ItemData;
            var xmlAction = document.Actions[STR_XmlSource];
            var xmlSource = xmlAction.ItemData as DataflowItemDataSourceXml;
            var reconciliationAction = document.Actions[STR_ReconcileName];
            var reconciliation = (DataflowItemDataReconcile)reconciliationAction.ItemData;
            var constId = (DataflowItemDataConstantValueMap)document.Actions[STR_ConstId].ItemData;
            var pathOfBaselineId = reconciliationAction.Name + "." + STR_Input1;
            var baselineId = reconciliation.AddElement(pathOfBaselineId, constId.OutboundMeta.Elements[0], null);
            ((IMetaElementWithSettableKey)baselineId).IsPrimaryKey = true;

            foreach (IMetaObject obj in xmlSource.OutboundMeta.Referenced[STR_Output].Referenced)
            {
                reconciliation.AddObject(pathOfBaselineId, obj, new AddObjectOptions { IsCollection = false, IsRecursive = true });
            }

            // The map paths use the names given to the XML source action and the reconcile action.
            var maps = CreateRecursiveMap(
                xmlSource.OutboundMeta.Referenced[STR_Output],
                xmlAction.Name + ".Output",
                pathOfBaselineId);
            foreach (var map in maps)
            {
                document.AddMap(map);
            }
        }

        /// <summary>
        /// Feeds the constant into the key element of both inputs, so both sides carry the same key
        /// value. Target paths are built from STR_ReconcileName, the name the reconcile action was
        /// added under.
        /// </summary>
        private void MapConstantKey(DataflowDocument document)
        {
            var key = document.Actions[STR_ConstId];
            var meta = (key.ItemData as DataflowItemDataConstantValueMap).OutboundMeta.Elements[0];
            var to2 = $"{STR_ReconcileName}.{STR_Input2}.{meta.Name}";
            var to1 = $"{STR_ReconcileName}.{STR_Input1}.{meta.Name}";
            var map2 = new FlowDocumentItemMap(key.Name + "." + meta.Name, to2, MapType.Data);
            var map1 = new FlowDocumentItemMap(key.Name + "." + meta.Name, to1, MapType.Data);
            document.AddMap(map2);
            document.AddMap(map1);
        }

        private void MapRegressionResult(DataflowDocument document)
        {
            var regressionResultActionName = document.Actions[STR_RegressionResultDest];
            var reconcileAction = document.Actions[STR_ReconcileName];
            var regressionResult = regressionResultActionName.ItemData;

            MapToRegressionResult(document, reconcileAction, regressionResultActionName);
        }

        /// <summary>
        /// Generates the result schema from the reconcile output into the result destination, then
        /// maps that output recursively into it.
        /// </summary>
        private void MapToRegressionResult(DataflowDocument document, FlowDocumentItemAction sourceAction, 
                                                FlowDocumentItemAction destAction)
        {
            var sourceMeta = (sourceAction.ItemData as DataflowItemDataReconcile).OutboundMeta;
            var destItemData = destAction.ItemData as DataflowItemDataDestinationXml;

            GenerateSchema(sourceAction.Name, sourceMeta, destItemData, GetRegressionResponseSchemaPath(), false);
            var maps = CreateRecursiveMap(sourceMeta, sourceAction.Name, destAction.Name ?? "", true);
            foreach (var map in maps)
            {
                document.Maps.Add(map);
            }
        }

        /// <summary>
        /// Example: working directory W and document name D give W/D_ResultSchema with the XSD
        /// extension.
        /// </summary>
        private string GetRegressionResponseSchemaPath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_"+ STR_RegressionResponseSchema + FileType.Xsd.GetExtention());
        }

        /// <summary>
        /// Same pattern as the schema path: W/D_RegressionResult with the XML extension.
        /// </summary>
        private string GetRegresionResultPath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_"+STR_RegressionResult + FileType.Xml.GetExtention());
        }

        private void AddReconcileAction(DataflowDocument document)
        {
            AddAction(document, "Reconcile", STR_ReconcileName);
        }

        /// <summary>
        /// Reads the baseline file a baseline run produced, using the schema that run generated.
        /// Building the meta object from that schema gives the source the Output structure
        /// MapXmlToReconcile relies on.
        /// </summary>
        private void AddXmlSourceAction(DataflowDocument document)
        {
            var destAction = AddAction(document, "XmlSource", STR_XmlSource);
            var destItem = destAction.ItemData as DataflowItemDataSourceXml;
            destItem.FilePath = GetBaselineFilePath();
            destItem.XsdFilePath = GetSchemaFilePath();
            (destItem.Layout as XmlLayout).ReaderOptions.SchemaSource = SchemaSource.FromFile;
            (destItem.Layout as XmlLayout).BuildMetaObject();
        }

        private void AddConstantForId(DataflowDocument document)
        {
            // The value "1" is the single key that both reconcile inputs share.
            var constId = AddAction(document, "ConstantValue", STR_ConstId);
            (constId.ItemData as DataflowItemDataConstantValueMap).Value = "1";
        }

        /// <summary>
        /// Result file and its schema sit in the working directory under the document's name; the
        /// writer's schema option is set to generate from source.
        /// </summary>
        private void AddRegressionResult(DataflowDocument document)
        {
            var destAction = AddAction(document, "XmlDest", STR_RegressionResultDest);
            (destAction.ItemData as DataflowItemDataDestinationXml).FilePath = GetRegresionResultPath();
            (destAction.ItemData as DataflowItemDataDestinationXml).XsdFilePath = GetRegressionResponseSchemaPath();
            ((destAction.ItemData as DataflowItemDataDestinationXml).Layout.WriterOptions as XmlWriterOptions).SchemaOption = SchemaOption.GenerateFromSource;
        }

        /// <summary>
        /// Sends the current REST response to its own file, so the baseline file, which the XML
        /// source reads, stays unchanged.
        /// </summary>
        protected override void SetBaselineOutputFilePath(DataflowItemDataDestinationXml itemData)
        {
            itemData.FilePath = GetRegressionResponsePath();
        }

        /// <summary>
        /// Same naming as the baseline builder with a _Regression suffix, so the two flows are
        /// saved as separate documents.
        /// </summary>
        protected override string GetGeneratedDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_SourceDocument.Name)
                + "_Regression" + FileType.Df.GetExtention();
        }
    }
}
