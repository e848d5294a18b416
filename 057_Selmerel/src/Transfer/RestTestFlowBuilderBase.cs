/*
 * Generates the dataflow document for a REST test case; subclasses add the run-specific actions
 * and mappings. Build names the flow after the regression folder, then adds the actions and
 * finally the maps. The maps look up the actions by their fixed names, so they must come after the
 * actions. Every generated flow has the shared connection, the REST call, a parameters action and,
 * for POST or PUT, a JSON parser that fills the request body. Each header and parameter field
 * becomes a string parameter mapped onto the REST input. Schemas and data files are written under
 * the regression directory in a subfolder named after the test document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using Selmerel.Transfer.UiSupport;
namespace Selmerel.Transfer
{

    /// <summary>
    /// Action names are also used as path prefixes in map endpoints, and the executer previews
    /// actions by these names, so renaming one affects both.
    /// </summary>
    public abstract class RestTestFlowBuilderBase
    {
        protected const string STR_InputDataParser = "InputData";
        protected const string STR_RestActionName = "RestApiCall";
        protected const string STR_ReconcileName = "ReconcileWithBaseline";
        protected const string STR_ConstId = "ConstId";
        protected const string STR_ParaInputs = "InputParameters";
        protected const string STR_BaselineDestName = "RestXmlDestination";
        protected const string STR_RegressionResultDest = "RegresionResultDest";
        protected const string STR_XmlSource = "BaseLineXmlSource";
        protected const string STR_Baseline = "Baseline";

        protected const string STR_Regression = "Regression";

        protected const string STR_RestInputParameter = "RestInput";
        private const string STR_BaselineSchema = "BaselineSchema";
        private const string STR_RegressionResponse = "RegressionResponse";
        private const string STR_InputSchema = "InputSchema";
        private const string STR_Root = "root";

        protected TestCaseDocumentRestApi _SourceDocument;

        /// <summary>
        /// Settable after construction; the executer replaces it with the baseline's input text,
        /// and the value in place when Build runs becomes the RestInput parameter default.
        /// </summary>
        public string InputText { get; set; }

        public RestTestFlowBuilderBase(TestCaseDocumentRestApi sourceDocument)
        {
            _SourceDocument = sourceDocument;
            var itemData = _SourceDocument.ItemData;

            // Only POST and PUT send a body, so only they require input text; the same test is
            // repeated in BodyNeeded.
            var needsInput = itemData.RestMethod == RestMethod.Post || itemData.RestMethod == RestMethod.Put;
            if (needsInput)
            {
                InputText = PrepareInputText(itemData);
            }
        }

        /// <summary>
        /// Any regression type other than Baseline or Current throws, so a builder always has one
        /// of the two subclasses.
        /// </summary>
        public static RestTestFlowBuilderBase CreateBuilder(TestCaseDocumentRestApi sourceDocument, RegressionType regressionType)
        {
            return regressionType switch
            {
                RegressionType.Baseline => new RestTestFlowBuilderBaseline(sourceDocument),
                RegressionType.Current => new RestTestFlowBuilderRegression(sourceDocument),
                _ => throw new Exception(Strings.RegrTypeMustBedefined),
            };
        }

        public DataflowDocument Build()
        {
            var flowDoc = new DataflowDocument();

            SetFlowPath(flowDoc);

            AddActions(flowDoc);
            AddMaps(flowDoc);
            return flowDoc;
        }

        protected void AddMaps(DataflowDocument document)
        {
            AddCommonMaps(document);
            AddSpecificMaps(document);
        }

        /// <summary>
        /// The parameter mapping targets the REST action's inbound meta; with none, the REST call
        /// gets no header or parameter maps.
        /// </summary>
        private void AddCommonMaps(DataflowDocument document)
        {
            var createRefArrayAction = document.Actions[STR_RestActionName];
            if (createRefArrayAction.InboundMeta != null)
            {
                MapParameters(createRefArrayAction.InboundMeta, document, createRefArrayAction.Name);
            }
        }

        private void AddParameters(DataflowDocument document)
        {
            var parameterAction = DynamicActionBuilder.CreateAction(0, 0, "Parameters", STR_ParaInputs);
            var parameterAsItem = parameterAction.ItemData as DataflowItemDataParameter;
            document.Actions.Add(parameterAction);
        }

        private void MapParameters(IMetaObject destMeta, FlowDocument document, string destPath)
        {
            // Relies on AddParameters having run during AddActions; Build adds actions before
            // maps, so the action exists here.
            var actionParameters = document.Actions[STR_ParaInputs];
            var parameterItemData = actionParameters.ItemData as DataflowItemDataParameter;


            var destMetaEntry = destMeta.Referenced["Input"];
            List<FlowDocumentItemMap> maps = new();
            // Headers maps are taken first and parameters maps appended, so both sets end up in
            // the document.
            if (destMetaEntry.Referenced.IndexOf("Headers") >= 0)
            {
                maps = AddAndMapConstants(destMetaEntry.Referenced["Headers"], parameterItemData, $"{destPath}.{"Input"}.{"Headers"}");
            }
            if (destMetaEntry.Referenced.IndexOf("Parameters") >= 0)
            {
                maps = maps.Concat(AddAndMapConstants(destMetaEntry.Referenced["Parameters"], parameterItemData, $"{destPath}.{"Input"}.{"Parameters"}")).ToList();
            }
            foreach (var map in maps)
            {
                document.Maps.Add(map);
            }
        }

        /// <summary>
        /// Each leaf field is looked up in the test layout, becomes a string parameter defaulting
        /// to that field's default value, and is mapped from InputParameters to the REST input. For
        /// example, a header field X under destPath RestApiCall.Input.Headers gives the map
        /// InputParameters.X to RestApiCall.Input.Headers.X.
        /// </summary>
        private List<FlowDocumentItemMap> AddAndMapConstants(IMetaObject destMeta, DataflowItemDataParameter paraItemData, string destPath)
        {
            var maps = new List<FlowDocumentItemMap>();
            if (destMeta.Elements.Count > 0)
            {
                foreach (MetaElement field in destMeta.Elements)
                {
                    var sourceField = _SourceDocument.ItemData.Layout.Fields[field.Name, true];
                    // TryAdd keeps the first parameter added under a name, so a field that occurs
                    // under both headers and parameters still becomes one parameter.
                    paraItemData.Parameters.TryAdd(field.Name, DataType.String, sourceField.DefaultValue);
                    var map = new FlowDocumentItemMap("InputParameters." + field.Name, destPath + "." + field.Name, MapType.Data);
                    maps.Add(map);
                }
            }
            else if (destMeta.Referenced.Count > 0)
            {
                foreach (IMetaObject referencedChild in destMeta.Referenced)
                {
                    maps = maps.Concat(AddAndMapConstants(referencedChild, paraItemData, destPath + "." + referencedChild.Name)).ToList();
                }
            }
           return maps;
        }

        protected void AddActions(DataflowDocument document)
        {
            // Clearing first means repeated builds do not duplicate actions.
            document.Actions.Clear();
            AddCommonActions(document);
            AddSpecificActions(document);
        }

        protected abstract void AddSpecificActions(DataflowDocument document);
        protected abstract void AddSpecificMaps(DataflowDocument document);
        protected abstract string GetGeneratedDocumentName();

        /// <summary>
        /// The order matters: the parameters action must exist before AddInputToParameters maps
        /// into it, and the REST action must exist before the input parser reads its meta.
        /// </summary>
        private void AddCommonActions(DataflowDocument document)
        {
            document.Actions.Add(_SourceDocument.Actions[_SourceDocument.ItemData.SharedConnectionName]);
            AddRestAction(document);
            AddParameters(document);
            AddAndMapInputAction(document);
        }

        private void AddAndMapInputAction(DataflowDocument document)
        {
            if (!BodyNeeded())
            {
                return;
            }
            var parser = AddAction(document, "XmlParser", STR_InputDataParser);
            var inputJsonParserDestAsItem = parser.ItemData as DataflowItemDataXmlParser;
            // The parser reads JSON, against an XML schema produced from the REST input meta.
            inputJsonParserDestAsItem.IsJson = true;

            var restModule = document.Actions[STR_RestActionName];
            var restItemData = restModule.ItemData as DataflowItemDataRestOpenApi;

            // The schema is built from the "root" object under the REST input, with arrays wrapped
            // in an "item" level (modifyArray true).
            var outboundMeta = restModule.InboundMeta.Referenced["Input"].Referenced[STR_Root];
            GenerateSchema("Input", outboundMeta, inputJsonParserDestAsItem, GetInputSchemaPath(), true);
            inputJsonParserDestAsItem.XsdFilePath = GetInputSchemaPath();
            var readerOptions = inputJsonParserDestAsItem.Layout.ReaderOptions as XmlReaderOptions;
            readerOptions.SchemaSource = SchemaSource.FromFile;
            // skipArrayItem drops the "item" level added by ModifyArrays from destination paths,
            // so parser arrays line up with the REST action's own array paths.
            var map = CreateRecursiveMap(inputJsonParserDestAsItem.OutboundMeta, inputJsonParserDestAsItem.Name ?? "", restModule.Name + ".Input", false, skipArrayItem: true);
            foreach (var m in map)
            {
                // Keeps only maps whose end resolves to a writable element in the REST action's
                // inbound meta; other generated maps are discarded.
                var destPath = restItemData.InboundMeta.GetMetaFromPath(m.End) as MetaElement;
                if (destPath != null && destPath.CanWrite)
                {
                    document.Maps.Add(m);
                }
            }
            AddInputToParameters(document);
        }

        private void AddInputToParameters(FlowDocument document)
        {
            var actionParameters = document.Actions[STR_ParaInputs];
            var parameterItemData = actionParameters.ItemData as DataflowItemDataParameter;
            var restItemData = (document.Actions[STR_RestActionName].ItemData as DataflowItemDataRestOpenApi);
            parameterItemData.Parameters.TryAdd(STR_RestInputParameter, DataType.String, InputText);
            // Feeds the stored JSON text into the parser, so each run posts the same body that was
            // stored with the test.
            var map = new FlowDocumentItemMap(parameterItemData.Name + ".RestInput", "InputData.Text", MapType.Data);
            document.Maps.Add(map);
        }

        /// <summary>
        /// Wraps the user JSON in a single property so that an array or object parses under one
        /// root; for input [1,2] the result is {"__data__":[1,2]}. Empty or whitespace input
        /// throws.
        /// </summary>
        private string PrepareInputText(DataflowItemDataRestOpenApi itemData)
        {
            if (string.IsNullOrWhiteSpace(itemData.InputText))
            {
                throw new Exception(Strings.InputJsonMustBeProvided);
            }
            return @"{""__data__"":" + itemData.InputText + "}";
        }

        private bool BodyNeeded()
        {
            var itemData = _SourceDocument.ItemData;
            return itemData.RestMethod == RestMethod.Post || itemData.RestMethod == RestMethod.Put;
        }

        private void AddRestAction(DataflowDocument document)
        {
            var action = AddAction(document, "OpenApiClient", STR_RestActionName);
            // The REST action takes the test document's own item data, so its meta, method and
            // input come straight from the test case.
            action.ItemData = _SourceDocument.ItemData;
            action.Name = STR_RestActionName;
        }

        protected FlowDocumentItemAction AddAction(DataflowDocument document, string templateName, string actionName)
        {
            var action = DynamicActionBuilder.CreateAction(0, 0, templateName, actionName);
            action.Name = actionName;
            document.Actions.Add(action);
            return action;
        }

        /// <summary>
        /// Builds data maps that mirror the source meta onto the destination. Elements map one to
        /// one, referenced objects extend both paths with their name, and array children extend the
        /// source path. For an array child named "item" under source P and destination D with
        /// skipArrayItem set, the destination stays D, so P.item.x maps to D.x. removeDollarSign
        /// strips the leading $ from destination element names only.
        /// </summary>
        protected List<FlowDocumentItemMap> CreateRecursiveMap(IMetaObject sourceMeta, string sourcePath, string destPath, bool removeDollarSign = false, bool skipArrayItem = false)
        {
            var maps = new List<FlowDocumentItemMap>();
            foreach (IMetaElement element in sourceMeta.Elements)
            {
                var elementName = removeDollarSign ? RemoveDollarSign(element.Name) : element.Name;
                var map = new FlowDocumentItemMap(sourcePath + "." + element.Name, destPath + "." + elementName, MapType.Data);
                maps.Add(map);
            }
            foreach (IMetaObject child in sourceMeta.Referenced)
            {
                maps = maps.Concat(CreateRecursiveMap(child, sourcePath + "." + child.Name, destPath + "." + child.Name, removeDollarSign, skipArrayItem)).ToList();
            }

            foreach (IMetaObject child in sourceMeta.Children)
            {
                // The "item" wrapper that ModifyArrays adds is not in the destination.
                var childName = skipArrayItem && child.Name == "item" ? "" : "." + child.Name;
                maps = maps.Concat(CreateRecursiveMap(child, sourcePath + "." + child.Name, destPath + childName, removeDollarSign, skipArrayItem)).ToList();
            }
            return maps;
        }

        protected string GetDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
        }

        /// <summary>
        /// Writes an XSD for a clone of the source meta, so the REST action's meta is not changed
        /// by the array wrapping or $ stripping. It then points both the reader and writer options
        /// of the destination layout at that file and rebuilds the layout meta from it.
        /// </summary>
        protected void GenerateSchema(string sourceActionName, IMetaObject sourceMeta, DataflowItemDataWithLayout destItemData, string schemaPath, bool modifyArray = false)
        {
            var schemaBuilder = new XmlSchemaBuilder();
            ElementBuilderOptions op = new()
            {
                FieldToXmlConversion = FieldToXmlConversion.ConvertFieldsToElements,
                AddChildArrayElement = false
            };
            var meta = modifyArray ? ModifyArrays(sourceMeta.CloneWithXmlSerialization()) : sourceMeta.CloneWithXmlSerialization();
            RemoveDollarSign(meta);
            schemaBuilder.Build(meta, op);
            var schema = schemaBuilder.Set;

            XmlSchemaManager.WriteSchema(schema, schemaPath);

            var destItemDataWriterOptions = destItemData.Layout.WriterOptions as XmlWriterOptions;
            var destItemReaderOptions = destItemData.Layout.ReaderOptions as XmlReaderOptions;

            destItemDataWriterOptions.XmlSchemaFilePath = new FilePath(schemaPath);
            destItemReaderOptions.XmlSchemaFilePath = new FilePath(schemaPath);
            destItemReaderOptions.SchemaSource = SchemaSource.FromFile;
            (destItemData.Layout as XmlLayout).BuildMetaObject(null);
        }

        /// <summary>
        /// Rewrites every array child except one already named "item" into a referenced object of
        /// the same name whose single child is a clone renamed "item". For example, an array tags
        /// becomes a referenced tags holding an array item. Originals are removed after the loop
        /// because Children cannot change while it is enumerated.
        /// </summary>
        private IMetaObject ModifyArrays(IMetaObject metaObject)
        {
            // Referenced objects are handled before this level adds its new wrappers.
            foreach (IMetaObject reference in metaObject.Referenced)
            {
                ModifyArrays(reference);
            }
            var arraysToMove = new List<IMetaObject>();
            foreach (IMetaObject child in metaObject.Children)
            {
                if (child.Name == "item")
                {
                    continue;
                }
                arraysToMove.Add(child);
                var parent = new MetaObject() { Name = child.Name };
                var clonedChild = child.CloneWithXmlSerialization() as MetaObject;
                clonedChild.Name = "item";
                parent.Children.Add(clonedChild);
                metaObject.Referenced.Add(parent);
            }

            foreach (var array in arraysToMove)
            {
                metaObject.Children.Remove(array);
            }

            return metaObject;
        }

        protected void RemoveDollarSign(IMetaObject meta)
        {
            foreach (IMetaObject child in meta.Referenced)
            {
                RemoveDollarSign(child);
            }

            foreach (IMetaObject child in meta.Children)
            {
                RemoveDollarSign(child);
            }

            foreach (IMetaElement element in meta.Elements)
            {
                element.Name = RemoveDollarSign(element.Name);
            }
        }

        /// <summary>
        /// Strips a single leading $, so $id becomes id and $$id becomes $id; other names are
        /// returned unchanged.
        /// </summary>
        protected string RemoveDollarSign(string name)
        {
            if (name.StartsWith("$"))
            {
                return name.Substring(1);
            }
            return name;
        }

        protected string GetBaselineFilePath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_" + STR_Baseline + FileTypesExtensionMethods.GetExtention(FileType.Xml));
        }

        protected string GetRegressionResponsePath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_" + STR_RegressionResponse + FileTypesExtensionMethods.GetExtention(FileType.Xml));
        }

        /// <summary>
        /// Creates the regression folder for this test if needed and uses a path inside it, named
        /// by the subclass, as the flow document's name; SaveFlow later saves the flow to that
        /// path.
        /// </summary>
        private void SetFlowPath(DataflowDocument document)
        {
            var folder = _SourceDocument?.ItemData?.RegressionDirectory?.Path;
            var subFolder = FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
            var folderToCreate = FilePath.Combine(folder, subFolder);
            if (!FilePath.DirectoryExists(folderToCreate))
            {
                FilePath.CreateDirectory(folderToCreate);
            }
            folder = FilePath.Combine(folderToCreate, GetGeneratedDocumentName());
            document.Name = folder;
        }

        /// <summary>
        /// The same folder that SetFlowPath creates; all schema and data file paths below are built
        /// inside it.
        /// </summary>
        protected string GetWorkingDirectory()
        {
            var subFolder = FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
            return FilePath.Combine(_SourceDocument?.ItemData?.RegressionDirectory?.Path, subFolder);
        }

        protected string GetSchemaFilePath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_" + STR_BaselineSchema + FileTypesExtensionMethods.GetExtention(FileType.Xsd));
        }

        protected string GetInputFilePath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_InputData" + FileTypesExtensionMethods.GetExtention(FileType.Xml));
        }
        protected string GetInputSchemaPath()
        {
            return FilePath.Combine(GetWorkingDirectory(), GetDocumentName() + "_" + STR_InputSchema + FileTypesExtensionMethods.GetExtention(FileType.Xsd));
        }
    }
}
