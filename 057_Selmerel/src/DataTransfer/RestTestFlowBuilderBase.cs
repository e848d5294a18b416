/*
 * Builds a DataflowDocument that runs a REST test case, with CreateBuilder choosing the subclass
 * that adds the baseline- or regression-specific actions and maps. Build names the document after
 * a folder under the case's regression directory, then adds actions before maps, because the map
 * steps look actions up by the name constants below. The common actions are the source's shared
 * connection, the REST call reusing the source ItemData, an InputParameters action, and for POST
 * or PUT a JSON input parser. The maps feed each header and parameter leaf from InputParameters,
 * and the parsed body, into the REST call's Input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using System.Drawing;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.DataTransfer;

public abstract partial class RestTestFlowBuilderBase
{
    /// <summary>
    /// The test case being turned into a flow; its ItemData supplies the method, input text, layout
    /// and regression directory.
    /// </summary>
    protected TestCaseDocumentRestApi? _SourceDocument;

    /// <summary>
    /// These names serve both as action names and as the first segment of map paths, as in
    /// InputParameters.Accept.
    /// </summary>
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

    /// <summary>
    /// For POST and PUT the body is wrapped here, so empty input fails at construction rather than
    /// during Build.
    /// </summary>
    public RestTestFlowBuilderBase(TestCaseDocumentRestApi sourceDocument)
    {
        _SourceDocument = sourceDocument;

        var itemData = _SourceDocument.ItemData;
        if (itemData.RestMethod is RestMethod.Post or RestMethod.Put)
        {
            InputText = PrepareInputText(itemData);
        }
    }

    /// <summary>
    /// Baseline gives the baseline builder and Current the regression builder; any other value
    /// throws.
    /// </summary>
    public static RestTestFlowBuilderBase CreateBuilder(TestCaseDocumentRestApi? sourceDocument, RegressionType regressionType)
    {
        return regressionType switch
        {
            RegressionType.Baseline => new RestTestFlowBuilderBaseline(sourceDocument),
            RegressionType.Current => new RestTestFlowBuilderRegression(sourceDocument),
            _ => throw new Exception(Strings.RegrTypeMustBedefined)
        };
    }

    public DataflowDocument Build()
    {
        var document = new DataflowDocument();
        SetFlowPath(document);
        AddActions(document);
        AddMaps(document);
        return document;
    }



    protected void AddMaps(DataflowDocument document)
    {
        AddCommonMaps(document);
        AddSpecificMaps(document);
    }

    /// <summary>
    /// Header and parameter maps are added only when the REST action exposes inbound meta.
    /// </summary>
    private void AddCommonMaps(DataflowDocument document)
    {
        var smartConnector = document.Actions[STR_RestActionName];
        if (smartConnector.InboundMeta != null)
        {
           this.MapParameters(smartConnector.InboundMeta,document, smartConnector.Name);
        }
    }
    /// <summary>
    /// Creates the InputParameters action at the origin with no parameters; MapParameters and
    /// AddInputToParameters fill it later.
    /// </summary>
    private void AddParameters(DataflowDocument document)
    {
        var constAction = DynamicActionBuilder.CreateAction(PointF.Empty.X, PointF.Empty.Y, "Parameters", STR_ParaInputs);
        
        var consts = constAction.ItemData as DataflowItemDataParameter;
        
        document.Actions.Add(constAction);
    }

    /// <summary>
    /// Looks under the destination's Input object for Headers and Parameters and maps each leaf
    /// from a parameter of the same name. For example, a header element Accept gives a parameter
    /// Accept and a map from InputParameters.Accept to RestApiCall.Input.Headers.Accept.
    /// </summary>
    private void MapParameters(IMetaObject destMeta,FlowDocument document ,string destPath)
    {
        var dataConst = document.Actions[STR_ParaInputs].ItemData as DataflowItemDataParameter;
        var reqeestBody = destMeta.Referenced["Input"];

        var maps = new List<FlowDocumentItemMap>();
        if (reqeestBody.Referenced.IndexOf("Headers") >= 0)
            maps = AddAndMapConstants(reqeestBody.Referenced["Headers"], dataConst,
                $"{destPath}.Input.Headers");
        if (reqeestBody.Referenced.IndexOf("Parameters") >= 0)
            maps = maps.Concat(AddAndMapConstants(reqeestBody.Referenced["Parameters"], dataConst,
                $"{destPath}.Input.Parameters")).ToList();
        foreach (var map in maps)
        {
            document.Maps.Add(map);
        }
    }


    /// <summary>
    /// Source paths use only the element name, so leaves with equal names in different branches
    /// read the same parameter. When an object has elements, its referenced objects are not
    /// visited. Each parameter's default value comes from the layout field with the element's name.
    /// </summary>
    private List<FlowDocumentItemMap> AddAndMapConstants(IMetaObject destMeta, DataflowItemDataParameter dataConst,string destPath)
    {
        var maps = new List<FlowDocumentItemMap>();
        if (destMeta.Elements.Count > 0)
        {
            foreach (IMetaElement element in destMeta.Elements)
            {
                var fr = _SourceDocument.ItemData.Layout.Fields[element.Name, true];

                dataConst.Parameters.TryAdd(element.Name, DataType.String, fr.DefaultValue);

                var map = new FlowDocumentItemMap(STR_ParaInputs + "."+   element.Name,
                    destPath + "." + element.Name, MapType.Data);
                maps.Add(map);
            }
        }
        else if (destMeta.Referenced.Count > 0)
        {
            foreach (IMetaObject obj in destMeta.Referenced)
            {
                maps = maps.Concat(AddAndMapConstants(obj,dataConst, destPath + "."+obj.Name)).ToList();
            }
        }

        return maps;
    }
    /// <summary>
    /// Clears any existing actions, so the document holds only what the common step and then the
    /// specific step add.
    /// </summary>
    protected void AddActions(DataflowDocument document)
    {
        document.Actions.Clear();
        AddCommonActions(document);
        AddSpecificActions(document);
    }

    protected abstract void AddSpecificActions(DataflowDocument document);
    protected abstract void AddSpecificMaps(DataflowDocument document);

    /// <summary>
    /// Order matters: AddParameters must come before AddAndMapInputAction, which adds the RestInput
    /// parameter to that action.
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
        if (!BodyNeeded()) return;

        var inputParserItem = AddAction(document, "XmlParser", STR_InputDataParser)
            .ItemData as DataflowItemDataXmlParser;
        inputParserItem!.IsJson = true;

        var smartConnector = document.Actions[STR_RestActionName];
        var itemData = smartConnector.ItemData as DataflowItemDataRestOpenApi;
      
        // The schema comes from the REST action's Input.root meta with arrays wrapped in item
        // elements, and the parser reads it from that file.
        GenerateSchema($"Input", smartConnector.InboundMeta!.Referenced["Input"]!.Referenced[STR_Root], inputParserItem, GetInputSchemaPath(), true);

        inputParserItem.XsdFilePath = GetInputSchemaPath();

        ((XmlReaderOptions)inputParserItem.Layout.ReaderOptions!).SchemaSource = SchemaSource.FromFile;
        // skipArrayItem drops the item level from destination paths, because the REST meta has no
        // such wrapper.
        var maps = CreateRecursiveMap(
            inputParserItem.OutboundMeta!, inputParserItem.Name ?? "",
            smartConnector.Name + ".Input", skipArrayItem: true);

        foreach (var map in maps)
        {
            // Maps whose destination is not a writable element of the REST call's inbound meta are
            // dropped.
            MetaElement? meta = itemData!.InboundMeta.GetMetaFromPath(map.End) as MetaElement;
            if (meta is not null && meta.CanWrite)
                document.Maps.Add(map);
        }

        AddInputToParameters(document);
    }

    /// <summary>
    /// Stores the wrapped body as the parameter RestInput and maps it to the parser's Text, so the
    /// parser reads the body from the parameters action.
    /// </summary>
    private void AddInputToParameters(FlowDocument document)
    {
        var consts = document.Actions[STR_ParaInputs].ItemData as DataflowItemDataParameter;

        var data = document.Actions[STR_RestActionName].ItemData;
        consts.Parameters.TryAdd(STR_RestInputParameter, DataType.String,InputText);
        
        var map = new FlowDocumentItemMap(consts.Name + ".RestInput", STR_InputDataParser + ".Text",
            MapType.Data);
        document.Maps.Add(map);
    }

    /// <summary>
    /// Fails on null, empty or whitespace input. Wrapping puts the body under one key whatever its
    /// shape: [1,2] becomes {"__data__":[1,2]}.
    /// </summary>
    private string PrepareInputText(DataflowItemDataRestOpenApi itemData)
    {
        if (String.IsNullOrWhiteSpace(itemData.InputText))
        {
            throw new Exception(Strings.InputJsonMustBeProvided);
        }

        return "{\"__data__\":" + itemData.InputText + "}";
    }
    private bool BodyNeeded() =>  _SourceDocument!.ItemData.RestMethod  is (RestMethod.Post or RestMethod.Put);

    /// <summary>
    /// Name is set again after ItemData is replaced, so the action keeps the name that later
    /// lookups use.
    /// </summary>
    private void AddRestAction(DataflowDocument document)
    {
        var smartConnectorAction = AddAction(document, "OpenApiClient", STR_RestActionName)!;
        smartConnectorAction.ItemData = _SourceDocument!.ItemData;
        smartConnectorAction.Name = STR_RestActionName;
    }
    /// <summary>
    /// Places the action at the origin and sets Name explicitly, so lookups by actionName find it.
    /// </summary>
    protected FlowDocumentItemAction AddAction(DataflowDocument document, string templateName, string actionName)
    {
        var dataAction = DynamicActionBuilder.CreateAction(PointF.Empty.X, PointF.Empty.Y, templateName, actionName);
        dataAction!.Name = actionName;
        document.Actions.Add(dataAction);
        return dataAction;
    }

    /// <summary>
    /// Maps elements one to one, then recurses into referenced and child objects, appending each
    /// object's name to both paths. removeDollarSign strips a leading $ only on the destination
    /// side. For example, with skipArrayItem, element id under tags and then a child item maps
    /// X.tags.item.id to Y.tags.id.
    /// </summary>
    protected List<FlowDocumentItemMap> CreateRecursiveMap(IMetaObject sourceMeta, string sourcePath, string destPath, bool removeDollarSign =false, bool skipArrayItem = false)
    {
        var itemMaps = new List<FlowDocumentItemMap>();
        
        foreach (IMetaElement element in sourceMeta.Elements)
        {
            string? name = removeDollarSign ? RemoveDollarSign(element.Name) : element.Name;
            FlowDocumentItemMap itemMap = 
                new FlowDocumentItemMap($"{sourcePath}.{element.Name}", $"{destPath}.{name}",
                    MapType.Data);

            itemMaps.Add(itemMap);
        }

        foreach (IMetaObject obj in sourceMeta.Referenced)
        {
            itemMaps =  itemMaps.Concat(CreateRecursiveMap(obj, sourcePath + "." + obj.Name, destPath + "." + obj.Name, removeDollarSign, skipArrayItem)).ToList();
        }

        foreach (IMetaObject obj in sourceMeta.Children)
        {
            // Children are mapped under their own name on the destination, just as referenced
            // objects are, except the "item" wrapper that ModifyArrays adds, which the destination lacks.
            var destObjPath = skipArrayItem && obj.Name == "item" ? "" : $".{obj.Name}" ;
            itemMaps =  itemMaps.Concat(CreateRecursiveMap(obj, sourcePath + "." + obj.Name, destPath + destObjPath, removeDollarSign, skipArrayItem)).ToList();
        }


        return itemMaps;
    }

    protected string GetDocumentName()
    {
        return FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
    }
    /// <summary>
    /// Writes an XSD built from sourceMeta to schemaPath and points both the writer and reader
    /// layouts at that file. It then rebuilds the layout's meta, so the caller sees the schema's
    /// structure when it reads OutboundMeta next.
    /// </summary>
    protected void GenerateSchema(string? sourceActionName, IMetaObject sourceMeta, DataflowItemDataWithLayout destItemData,string schemaPath, bool modifyArray =false)
    {
        var xsdBuilder = new XmlSchemaBuilder();
        ElementBuilderOptions options = new ElementBuilderOptions()
        {
            FieldToXmlConversion = FieldToXmlConversion.ConvertFieldsToElements,
            AddChildArrayElement = false
        };

        // ModifyArrays and RemoveDollarSign change the tree they receive, so they work on the
        // CloneWithXmlSerialization result, not on sourceMeta.
        var clonedMeta = modifyArray ? ModifyArrays(sourceMeta.CloneWithXmlSerialization()) : sourceMeta.CloneWithXmlSerialization();
        RemoveDollarSign(clonedMeta);
        
        xsdBuilder.Build(clonedMeta, options);

        XmlSchemaManager.WriteSchema(xsdBuilder.Set, schemaPath);

        ((XmlWriterOptions)destItemData.Layout.WriterOptions)!.XmlSchemaFilePath = new FilePath(schemaPath, true);
        ((XmlReaderOptions)destItemData.Layout.ReaderOptions!)!.XmlSchemaFilePath = new FilePath(schemaPath, true);
        ((XmlReaderOptions)destItemData.Layout.ReaderOptions!).SchemaSource = SchemaSource.FromFile;
        ((XmlLayout)destItemData.Layout)!.BuildMetaObject();

    }


    /// <summary>
    /// Wraps each child object not already named item. For example, a child tags becomes a
    /// referenced object tags whose only child is a copy of tags renamed item. Only referenced
    /// objects are recursed into, and that happens before the new wrappers are added.
    /// </summary>
    private IMetaObject ModifyArrays(IMetaObject metaObject)
    {
        foreach (var obj in metaObject.Referenced)
        {
            ModifyArrays(obj);
        }

        var itemFormObjects = new List<IMetaObject>();
        foreach (var obj in metaObject.Children)
        {
            if (obj.Name == "item")
                continue;
            
            itemFormObjects.Add(obj);
            var parentMetaObject = new MetaObject() { Name = obj.Name };

            var itemObject = obj.CloneWithXmlSerialization() as MetaObject;
            itemObject.Name = "item";
            parentMetaObject.Children.Add(itemObject);
            metaObject.Referenced.Add(parentMetaObject);
        }

        // Children are removed after the loop above, because that loop is still enumerating them.
        foreach (var obj in itemFormObjects)
        {
            metaObject.Children.Remove(obj);
        }

        return metaObject;
    }

    /// <summary>
    /// Strips a leading $ from element names at every level; object names keep theirs.
    /// </summary>
    protected void RemoveDollarSign(IMetaObject meta)
    {
        foreach (var v in meta.Referenced)
        {
            RemoveDollarSign(v);
        }

        foreach (var v in meta.Children)
        {
            RemoveDollarSign(v);
        }

        foreach (var v in meta.Elements)
        {
            v.Name = RemoveDollarSign(v.Name);
        }
    }
    /// <summary>
    /// Removes only one $, so $$id becomes $id.
    /// </summary>
    protected string RemoveDollarSign(string name)
    {
        if (name.StartsWith("$"))
            return name[1..];

        return name;
    }
    /// <summary>
    /// Like the other path helpers, joins the working folder with the document name, a suffix and
    /// an extension. For example, Orders gives &lt;regression dir&gt;/Orders/Orders_Baseline with
    /// the Json extension.
    /// </summary>
    protected string GetBaselineFilePath()
    {
        return FilePath.Combine(GetWorkingDirectory(),
            GetDocumentName() + "_Baseline" + FileType.Json.GetExtention());
    }
    protected string GetRegressionResponsePath()
    {
        return FilePath.Combine(GetWorkingDirectory(),
            GetDocumentName() + "_RegressionResponse" + FileType.Json.GetExtention());
    }
    private void SetFlowPath(DataflowDocument document)
    {
        var regressionDirectory = _SourceDocument?.ItemData?.RegressionDirectory?.Path;
        var folder = FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
        var path = FilePath.Combine(regressionDirectory, folder);

        if (!FilePath.DirectoryExists(path))
        {
            FilePath.CreateDirectory(path);
        }

        regressionDirectory = FilePath.Combine(path, GetGeneratedDocumentName());
        document.Name = regressionDirectory;
    }
    protected abstract string GetGeneratedDocumentName();
    /// <summary>
    /// Computes the folder without creating it; SetFlowPath, which runs first in Build, creates it.
    /// </summary>
    protected string GetWorkingDirectory()
    {
        var folder = FilePath.GetFileNameWithoutExtension(_SourceDocument.Name);
        return FilePath.Combine(_SourceDocument?.ItemData?.RegressionDirectory?.Path, folder);
    }
    protected string GetSchemaFilePath()
    {
        return FilePath.Combine(GetWorkingDirectory(),
            GetDocumentName() + "_BaselineSchema" + FileType.Xsd.GetExtention());
    }
    protected string GetInputFilePath()
    {
        return FilePath.Combine(GetWorkingDirectory(),
            GetDocumentName() + $"_{STR_InputDataParser}" + FileType.Json.GetExtention());
    }
    protected string GetInputSchemaPath()
    {
        return FilePath.Combine(GetWorkingDirectory(),
            GetDocumentName() + $"_{STR_InputSchema}" + FileType.Xsd.GetExtention());
    }
}
