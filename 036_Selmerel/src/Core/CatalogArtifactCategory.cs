/*
 * Catalog categories numbered implicitly by position, from CapiEndpoint at 0 to Metrics at 23.
 * Some descriptions are built with nameof, so renaming such a member also changes its description.
 */
namespace Selmerel.Core
{
    public enum CatalogArtifactCategory
    {
        /// <summary>
        /// nameof plus "s" makes the description the plural of the member name, here
        /// "CapiEndpoints", and it follows any rename.
        /// </summary>
        [EnumDescription(nameof(CapiEndpoint) + "s")]
        CapiEndpoint,

        [EnumDescription(nameof(Endpoint) + "s")]
        Endpoint,

        [EnumDescription(nameof(Connection) + "s")]
        Connection,

        [EnumDescription("Shared Actions")]
        SharedAction,

        /// <summary>
        /// These nameof descriptions add no "s", so they stay singular, for example "Dataflow".
        /// </summary>
        [EnumDescription(nameof(Dataflow))]
        Dataflow,

        [EnumDescription(nameof(Subflow))]
        Subflow,

        [EnumDescription(nameof(Workflow))]
        Workflow,

        [EnumDescription("Data Models")]
        DataModel,

        [EnumDescription("Data Model Entities")]
        DataModelEntity,

        [EnumDescription(nameof(Source) + "s")]
        Source,

        [EnumDescription("Report Model")]
        ReportModel,

        [EnumDescription("CMD")]
        Cmd,

        [EnumDescription("URI")]
        Uri,

        [EnumDescription(nameof(Portal))]
        Portal,

        [EnumDescription("Ai Flow")]
        AiFlow,

        [EnumDescription("Mcp Connection")]
        McpConnection,

        [EnumDescription("Ai Template")]
        AiTemplate,

        [EnumDescription("Ai Tool Flow")]
        AiToolFlow,
        /// <summary>
        /// Table continues the implicit count at 18, and Metrics ends it at 23.
        /// </summary>
        [EnumDescription("Table")]Table,
        [EnumDescription("KPI")]KPI,
        [EnumDescription("Chart")]Chart,
        [EnumDescription("Metrics Traffic")]MetricsTraffic,
        [EnumDescription("Metrics External")]MetricsExternal,
        [EnumDescription("Metrics")]Metrics
    }
}
