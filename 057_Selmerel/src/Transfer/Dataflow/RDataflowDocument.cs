/*
 * Dataflow document for REST API flows. It reports itself as real-time and always stateless, with
 * pushdown on by default, and it has its own template, verification, preview and persistence
 * rules. Verify requires at least one REST request and one REST response among the actions' item
 * data. The template checks widen the base rules with the RDataflow input and output types and
 * extra types, and keep out the Decision and Or templates. CreateDocument and CreatePersister make
 * sure copies and storage produce this same type.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
namespace Selmerel.Transfer.Dataflow
{
    public class RDataflowDocument : DataflowDocument, IHasPlotFlow, ISupportEnableDisablePushdow
    {
        public string PlotPath { get; set; } = string.Empty;

        public bool CanPushdown { get; set; } = true;

        public RDataflowDocument() : base()
        { }

        /// <summary>
        /// Used by CreateDocument to build a copy carrying the given action name mapping.
        /// </summary>
        internal RDataflowDocument(DataflowDocument document, Dictionary<string, string> actionNames) : base(document, actionNames)
        { }

        public bool StatelessOnly => true;
        public RestExpressionGraphInfoList MapsOptimizationInfo { get; set; }

        public override bool IsRealTime => true;

        /// <summary>
        /// A new array is built on every read.
        /// </summary>
        protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes => new[]
        {
            FlowActionTemplateType.Context,
            FlowActionTemplateType.Source,
            FlowActionTemplateType.Destination,
            FlowActionTemplateType.SingleTransformation,
            FlowActionTemplateType.SetTransformation,
            FlowActionTemplateType.Subflow,
            FlowActionTemplateType.Profile,
            FlowActionTemplateType.Resource,
            FlowActionTemplateType.SubflowInput,
            FlowActionTemplateType.SubflowOutput,
            FlowActionTemplateType.Annotation,
            FlowActionTemplateType.Analytics,
            FlowActionTemplateType.Visualization,
            FlowActionTemplateType.PreAnalyticsTesting,
            FlowActionTemplateType.PostAnalyticsTesting,
            FlowActionTemplateType.RDataflowInput,
            FlowActionTemplateType.RDataflowOutput,
            FlowActionTemplateType.RDataflowErrorHandler,
            FlowActionTemplateType.DashboardTiles,
            FlowActionTemplateType.RESTAsset
        };

        public bool IsDeployed { get; set; }

        /// <summary>
        /// The endpoint's error handler, loaded from its deployment when the flow runs.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Selmerel.DataTransfer.REST.DataflowItemDataRestEndpointErrorHandler ErrorHandlerAction { get; set; }

        /// <summary>
        /// Base verification is not called, so only these two checks run. A flow lacking both items
        /// gets two messages.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (!Actions.Select(a => a.ItemData).OfType<DataflowItemDataRestRequest>().Any())
            {
                context.AddMessage(Localizable.Messages.APIFlowMustContainARequestObject.Text);
            }

            if (!Actions.Select(a => a.ItemData).OfType<DataflowItemDataRestResponse>().Any())
            {
                context.AddMessage(Localizable.Messages.APIFlowMustContainAResponsesObject.Text);
            }
        }

        /// <summary>
        /// A REST request used as a Source cannot be previewed, and neither can an endpoint error
        /// handler; anything else can.
        /// </summary>
        public override bool SupportsPreview(FlowDocumentItemAction action)
        {
            if (action.ItemData is DataflowItemDataRestRequest && action.TemplateType == FlowActionTemplateType.Source)
                return false;

            return action?.ItemData is not DataflowItemDataRestEndpointErrorHandler;
        }

        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            // The name check comes first. A template named "Decision" is rejected even if the base
            // allows it. An RDataflowInput or RDataflowOutput template is accepted whatever the
            // base says.
            return template.Name is not ("Decision" or "Or") && (template.TemplateType is FlowActionTemplateType.RDataflowInput or FlowActionTemplateType.RDataflowOutput || base.IsTemplateAllowedInDesigner(template));
        }

        public override bool IsTemplateTypeAllowed(FlowActionTemplateType templateType)
        {
            // Base rules decide first; the extra types below are only a fallback when the base
            // says no.
            var result = base.IsTemplateTypeAllowed(templateType);

            if (!result)
            {
                result = templateType is FlowActionTemplateType.Source or FlowActionTemplateType.WorkflowAction
                    or FlowActionTemplateType.RDataflowInput or FlowActionTemplateType.RDataflowOutput
                    or FlowActionTemplateType.Event
                    or FlowActionTemplateType.DbLoader;
            }

            return result;
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            // Stores and loads through the REST-flow persister instead of the base one.
            return new RDataflowPersister(repository);
        }

        internal override DataflowDocument CreateDocument(Dictionary<string, string> actionNames)
        {
            return new RDataflowDocument(this, actionNames);
        }
    }
}
