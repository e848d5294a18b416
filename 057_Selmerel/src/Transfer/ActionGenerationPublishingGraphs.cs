/*
 * Builds the action list for a GET REST API that charts rows of the ApiLogs table. The list holds,
 * in order, a RestInput with a where-clause query parameter, a database source bound to the table
 * whose action name is ApiLogs, a chart action fed from that source's Output meta, and a JSON
 * RestOutput. The plot type picks both the fields charted and the chart template. Maps between the
 * actions are not built here.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class ActionGenerationPublishingGraphs : PlotActionGenerationBase
{
    public ActionGenerationPublishingGraphs(IServerComponentHost host) : base(host) { }

    public override IEnumerable<FlowDocumentItemAction> GetActions(string resource, PlotType plotType)
    {
        // RestInput comes first. It takes the resource as its path and the single WhereClause
        // parameter built by Parameters.
        var actionList = new FlowDocumentActionList
        {
            PreAppendRestRequest(resource, Parameters()),
        };
        
        var sourceLookupAction = GetDbSourceLookup();
        actionList.Add(sourceLookupAction);
        // The call is null-conditional: with no source action the chart gets null meta, which
        // GetDBOutboundElementMeta passes through as null.
        actionList.Add(GetGraphAction(sourceLookupAction?.OutboundMeta, plotType));

        actionList.Add(AppendRestResponse());
        return actionList;
    }

    /// <summary>
    /// Generates parameters for api query time range
    /// </summary>
    /// <returns></returns>
    protected virtual RecordLayout Parameters()
    {
        var parameters = new RecordLayout();
        // The parameter name is the database source prefix plus WhereClause. It gets an empty
        // default and is placed in the query string.
        string paramName = Localizable.FlowTemplates.DatabaseSource.Prefix + "WhereClause";
        
        // The generator is built without a document, and only CreateParameter is used from it.
        var requestMetaGeneration = new RequestMetaGeneration(document: null);
        var restParameter = requestMetaGeneration.CreateParameter(paramName, string.Empty, RestParameterLocationType.Query);
        
        parameters.Fields.Add(restParameter);
        return parameters;
    }
    
    /// <summary>
    /// Based on the plot type build main plot action
    /// </summary>
    /// <param name="outboundMeta"></param>
    /// <param name="plotType"></param>
    /// <returns></returns>
    private FlowDocumentItemAction GetGraphAction(IMetaObject outboundMeta, PlotType plotType)
    {
        var metaObject = GetDBOutboundElementMeta(outboundMeta);
        var elements = GetElementsToAdd(plotType);
        var graphProps = new PlotPropertiesProvider(plotType).GetPlotProperties();
        // The chart item data combines the source's Output meta, the field names for the plot type
        // and the default properties for that type.
        var graphItemData = new PlotItemDataGeneration(metaObject, elements).GetGraphItemData(graphProps);
        
        var actionName = GraphTemplateName(plotType);
        var graphAction = new FlowDocumentItemAction(actionName, "GraphItemData") { ItemData = graphItemData };
        
        return graphAction;
    }

    private IMetaObject GetDBOutboundElementMeta(IMetaObject outboundMeta)
    {
        if (outboundMeta == null)
        {
            return null;
        }

        const string sqlQueryOutput = "Output";
        // Only the meta referenced under the name Output is used for the chart.
        var sqlQueryMeta = outboundMeta.Referenced[sqlQueryOutput];

        return sqlQueryMeta;
    }

    /// <summary>
    /// Based on plot type return template name for plot
    /// </summary>
    /// <param name="plotType"></param>
    /// <returns></returns>
    private string GraphTemplateName(PlotType plotType)
    {
        var isScatterPlot = plotType is PlotType.ScatterWithLine or PlotType.Line;
        // ScatterWithLine and Line map to the ScatterPlot template, and every other type, Pie
        // included, maps to Histogram. For example, PlotType.Pie yields Histogram with the single
        // field Status.
        var templateName = isScatterPlot ? "ScatterPlot" : "Histogram";
        return templateName;
    }

    /// <summary>
    /// Get elements to add into plot based on plot type
    /// </summary>
    /// <param name="plotType"></param>
    /// <returns></returns>
    private static List<string> GetElementsToAdd(PlotType plotType)
    {
        // Line charts RequestTime against DurationMilliSeconds, Pie uses Status and Histogram uses
        // RequestTime. Any other type, ScatterWithLine included, gets null.
        return plotType switch
        {
            PlotType.Line => GetLineChartElements(),
            PlotType.Pie => GetSingleField("Status"),
            PlotType.Histogram => GetSingleField("RequestTime"),
            _ => default
        };
    }

    private static List<string> GetSingleField(string fieldName)
    {
        List<string> elementNames = [fieldName];
        return elementNames;
    }

    private static List<string> GetLineChartElements()
    {
        const string startTime = "RequestTime";
        const string duration = "DurationMilliSeconds";

        string[] elementNames = { startTime, duration };

        return elementNames.ToList();
    }

    /// <summary>
    /// Build Database query Parameterized query meta info based on table
    /// selected in actions store within apiresources
    /// </summary>
    /// <returns></returns>
    protected virtual FlowDocumentItemAction GetDbSourceLookup()
    {
        var sourceLookup = new DataflowItemDataSourceDatabase();

        SetLayoutInfo(sourceLookup);

        // BuildLayout runs after SetLayoutInfo, so the name, role, database and table are already
        // set when the layout is built.
        sourceLookup.BuildLayout(null, LayoutBuildingModes.Default);

        var dbSourceAction = new FlowDocumentItemAction("DatabaseSource", Localizable.FlowTemplates.DatabaseSource.Prefix) { ItemData = sourceLookup };

        return dbSourceAction;
    }

    private void SetLayoutInfo(DataflowItemDataSourceDatabase sourceLookup)
    {
        const string actionName = "ApiLogs";
        sourceLookup.Name = Localizable.FlowTemplates.DatabaseSource.Prefix;
        // The source is given the Transformation role.
        sourceLookup.ActionRole = FlowActionRole.Transformation;
        sourceLookup.DbInfo = Host.DbInfo;

        // Takes the first table whose ActionName is ApiLogs. TableInfo stays null when the host
        // has no DbInfo, the provider is null or no table matches.
        var logsTable = sourceLookup.DbInfo?.GetProvider()?.GetTableObjects(sourceLookup.DbInfo, TableObjectTypes.Table)
            ?.FirstOrDefault(x => x.ActionName == actionName);
        sourceLookup.TableInfo = logsTable;
    }
}
