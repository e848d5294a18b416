/*
 * Extends the baseline REST test flow builder into a regression flow that brings a live REST
 * response and a stored baseline into one reconcile step. On top of the base actions it adds a
 * reconcile action, an XML source reading the baseline file with its schema, a constant value of
 * 1, and an XML destination for the result. Its map steps feed the REST Output into reconcile
 * Input_2 and the XML Output into Input_1, key both inputs on the constant, and send the reconcile
 * output to the result file. The map steps fetch these actions by name, so the actions step must
 * have run on the same document first.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using static Selmerel.Core.FilePath;

namespace Selmerel.Transfer;

public class RestTestFlowBuilderRegression : RestTestFlowBuilderBaseline
{
    private const string STR_Input1 = "Input_1";
    private const string STR_Input2 = "Input_2";
    private const string STR_Output = "Output";
    private const string STR_RegressionResponseSchema = "ResultSchema";
    private const string STR_RegressionResult = "RegressionResult";
    public  RestTestFlowBuilderRegression(TestCaseDocumentRestApi sourceDocument): base(sourceDocument)
    {
    }
    
    /// <summary>
    /// Base actions come first, followed by the four actions that the map steps below look up.
    /// </summary>
    protected override void AddSpecificActions(DataflowDocument document)
    {
        base.AddSpecificActions(document);
        AddReconcileAction(document);
        AddXmlSourceAction(document);
        AddConstantForId(document);
        AddRegressionResult(document);
    }
    
    protected override void AddSpecificMaps(DataflowDocument document)
    {
        base.AddSpecificMaps(document);
        MapRestToReconcile(document);
        MapXmlToReconcile(document);
        MapConstantKey(document);
        MapRegressionResult(document);
    }
    
    private void MapRestToReconcile(DataflowDocument document)
    {
        var restAction = document.Actions[STR_RestActionName];
        var restItemData = (DataflowItemDataRestOpenApi)restAction.ItemData;
        
        var reconcileAction = document.Actions[STR_ReconcileName];
        var constantIdMap = (DataflowItemDataConstantValueMap)document.Actions[STR_ConstId].ItemData;
        var reconcileItemData = (DataflowItemDataReconcile)reconcileAction.ItemData;
        // The constant's first element is added to Input_2 and flagged as its primary key, so REST
        // rows are matched on the constant's value.
        var field = (ReconcileField)reconcileItemData.AddElement($"{reconcileAction.Name}.{STR_Input2}", 
            constantIdMap.OutboundMeta.Elements[0]);
        field.IsPrimaryKey = true;
        
        // Each object under the REST Output is copied into Input_2 as a non-collection, together
        // with its nested objects.
        foreach (IMetaObject element in restItemData.OutboundMeta.Referenced[STR_Output].Referenced)
        {
            reconcileItemData.AddObject($"{reconcileAction.Name}.{STR_Input2}", element, new AddObjectOptions()
            {
                IsCollection = false,
                IsRecursive = true
            });
        }

        // The maps only add to the destination, so the key field added above is kept.
        var maps = CreateRecursiveMap(restItemData.OutboundMeta.Referenced[STR_Output],
            $"{restAction.Name}.{STR_Output}",
            $"{reconcileAction.Name}.{STR_Input2}");
        foreach (var map in maps)
        {
            // Each map is added with fuzzy name matching and waited on before the next one.
            document.AddMap(map, autoMapperMatchType: AutoMapperMatchType.FuzzyMatch).Wait();
        }
    }
    
    private void MapXmlToReconcile(DataflowDocument document)
    {
        var restAction = document.Actions[STR_RestActionName];
        var restItemData = restAction.ItemData as DataflowItemDataRestOpenApi;
        
        var xmlSourceAction = document.Actions[STR_XmlSource];
        var xmlSourceItemData = xmlSourceAction.ItemData as DataflowItemDataSourceXml;

        var reconcileAction = document.Actions[STR_ReconcileName];
        var reconcileItemData = reconcileAction.ItemData as DataflowItemDataReconcile;

        // This mirrors MapRestToReconcile for the baseline side: Input_1 gets the constant as its
        // primary key and the baseline objects, and MapConstantKey feeds the same constant into it.
        var constantIdMap = (DataflowItemDataConstantValueMap)document.Actions[STR_ConstId].ItemData;
        var field = (ReconcileField)reconcileItemData.AddElement($"{reconcileAction.Name}.{STR_Input1}",
            constantIdMap.OutboundMeta.Elements[0]);
        field.IsPrimaryKey = true;

        foreach (IMetaObject element in xmlSourceItemData.OutboundMeta.Referenced[STR_Output].Referenced)
        {
            reconcileItemData.AddObject($"{reconcileAction.Name}.{STR_Input1}", element, new AddObjectOptions()
            {
                IsCollection = false,
                IsRecursive = true
            });
        }

        var xmlReconcileMap = CreateRecursiveMap(xmlSourceItemData.OutboundMeta.Referenced[STR_Output], 
            $"{STR_XmlSource}.{STR_Output}", 
            $"{STR_ReconcileName}.{STR_Input1}");

        foreach (var map in xmlReconcileMap)
        {
            document.AddMap(map, autoMapperMatchType: AutoMapperMatchType.FuzzyMatch).Wait();
        } 
    }

    private void MapConstantKey(DataflowDocument document)
    {
        var constantIdAction = document.Actions[STR_ConstId];
        var constantIdItemData = constantIdAction.ItemData as DataflowItemDataConstantValueMap;
        var constantIdElement = constantIdItemData.OutboundMeta.Elements[0];
        
        // Both reconcile inputs receive the same constant element as their key; for an element
        // named Id the targets are Input_2.Id and Input_1.Id under the reconcile name.
        var destination = $"{STR_ReconcileName}.{STR_Input2}.{constantIdElement.Name}";
        var baselineDestination = $"{STR_ReconcileName}.{STR_Input1}.{constantIdElement.Name}";

        var map = new FlowDocumentItemMap($"{constantIdAction.Name}.{constantIdElement.Name}", destination, Transfer.MapType.Data);
        var baseLineDestinationMap = new FlowDocumentItemMap($"{constantIdAction.Name}.{constantIdElement.Name}", baselineDestination, Transfer.MapType.Data);
        
        document.AddMap(map, autoMapperMatchType: AutoMapperMatchType.FuzzyMatch).Wait();
        document.AddMap(baseLineDestinationMap, autoMapperMatchType: AutoMapperMatchType.FuzzyMatch).Wait();
    }

    private void MapRegressionResult(DataflowDocument document)
    {
        var destAction = document.Actions[STR_RegressionResultDest];
        
        var reconcileAction = document.Actions[STR_ReconcileName];
        
        var destItemData = destAction.ItemData as DataflowItemDataDestinationXml;
        
        // Delegates with the reconcile step as the source and the regression result XML as the
        // destination.
        MapToRegressionResult(document, reconcileAction, destAction);
    }

    private void MapToRegressionResult(DataflowDocument document, FlowDocumentItemAction sourceAction, FlowDocumentItemAction destAction)
    {
        var itemData = (sourceAction.ItemData as DataflowItemDataReconcile).OutboundMeta;
        var destItemData = destAction.ItemData as DataflowItemDataDestinationXml;
        // The schema is generated from the reconcile output meta into the _ResultSchema path,
        // which AddRegressionResult also sets as the destination's XSD.
        GenerateSchema(sourceAction.Name, itemData, destItemData, GetRegressionResponseSchemaPath());
        var maps = CreateRecursiveMap(itemData,
            sourceAction.Name, destAction.Name ?? "", true);
        foreach (var map in maps)
        {
            // These maps are appended straight to document.Maps instead of going through AddMap as
            // the other map steps do.
            document.Maps.Add(map);
        }
    }

    /// <summary>
    /// Both paths sit in the working directory and extend the document name; a document named T
    /// gives T_ResultSchema with the XSD extension and T_RegressionResult with the XML extension.
    /// </summary>
    private string GetRegressionResponseSchemaPath() =>
        Combine(GetWorkingDirectory(), GetDocumentName() + $"_{STR_RegressionResponseSchema}" + FileType.Xsd.GetExtention());
    private string GetRegresionResultPath() =>
        Combine(GetWorkingDirectory(), GetDocumentName() + $"_{STR_RegressionResult}" + FileType.Xml.GetExtention());

    
    private void AddReconcileAction(DataflowDocument document)
    {
        AddAction(document, "Reconcile", STR_ReconcileName);
    }

    private void AddXmlSourceAction(DataflowDocument document)
    {
        var xmlSourceAction = AddAction(document, "XmlSource", STR_XmlSource);
        var itemData = xmlSourceAction.ItemData as DataflowItemDataSourceXml;
        // The baseline file and its schema are set, the schema source is switched to FromFile, and
        // only then is the meta object built from the layout.
        itemData.FilePath = GetBaselineFilePath();
        itemData.XsdFilePath = GetSchemaFilePath();
        (itemData.Layout as XmlLayout).ReaderOptions.SchemaSource = SchemaSource.FromFile;
        (itemData.Layout as XmlLayout).BuildMetaObject();
    }

    private void AddConstantForId(DataflowDocument document)
    {
        var constantAction = AddAction(document, "ConstantValue", STR_ConstId);
        var itemData = constantAction.ItemData as DataflowItemDataConstantValueMap;
        // MapConstantKey feeds this same value into the key on both reconcile inputs, so every row
        // on each side carries key 1.
        itemData.Value = "1";
    }
    
    private void AddRegressionResult(DataflowDocument document)
    {
        // The result XML goes to the _RegressionResult path, and its writer's schema option is set
        // to GenerateFromSource.
        var destAction = AddAction(document, "XmlDest", STR_RegressionResultDest);
        (destAction.ItemData as DataflowItemDataDestinationXml).FilePath = GetRegresionResultPath();
        (destAction.ItemData as DataflowItemDataDestinationXml).XsdFilePath = GetRegressionResponseSchemaPath();
        ((destAction.ItemData as DataflowItemDataDestinationXml).Layout.WriterOptions as XmlWriterOptions).SchemaOption = SchemaOption.GenerateFromSource;
    }

    protected override void SetBaselineOutputFilePath(DataflowItemDataDestinationXml itemData)
    {
        // This run's REST response is written to the regression response path.
        itemData.FilePath = GetRegressionResponsePath();
    }

    /// <summary>
    /// The name is the source document's name without extension plus _Regression and the ATL test
    /// case extension, so Orders becomes Orders_Regression followed by that extension.
    /// </summary>
    protected override string GetGeneratedDocumentName() => FilePath.GetFileNameWithoutExtension(_SourceDocument.Name) + "_Regression" + FileType.AtlTestCase.GetExtention();
}
