/*
 * Gathers, for one endpoint request, its query parameters and the flow actions whose item data
 * builds dynamic expressions, so that pushdown results can later be matched to those actions by
 * name. The request constructor chains to the document constructor. That constructor stores the
 * parameters and scans the document only when parameters exist. It also keeps the expression graph
 * info when the document is an RDataflowDocument. AssignPushdedInfo then fills each collected
 * entry.
 */
#nullable enable
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class ApiRuntimeContext : IHasDynamicPushdownInfo
    {
        /// <summary>
        /// The chained constructor runs first, so ResolutionInfo is already built before the
        /// request key, record and request are assigned.
        /// </summary>
        public ApiRuntimeContext(EndpointRequest endpointReq, Guid firstRequestId) : this(endpointReq.EndpointInfo.GetDocument(), endpointReq.QueryParams)
        {
            FirstRequestKey = firstRequestId;
            RequestRecord = endpointReq.GetRequestRecord();
            Request = endpointReq;
        }

        public ApiRuntimeContext(FlowDocument document, QueryParameters queryParameters)
        {
            QueryParameters = queryParameters;
            ExtractParameterInfo(document);
            // This stays null when the document is not an RDataflowDocument.
            ExpressionGraphInfo = (document as RDataflowDocument)?.MapsOptimizationInfo;
        }

        public EndpointRequest? Request { get; }

        public RecordObject? RequestRecord { get; set; }

        public Guid FirstRequestKey { get; }

        public QueryParameters QueryParameters { get; }
        
        public List<ParamResolutionInfo>? ResolutionInfo { get; set; }

        public RestExpressionGraphInfoList ExpressionGraphInfo { get; set; }
        
        public bool CanBuild()
        {
            // A null or empty QueryParameters gives false, so ExtractParameterInfo returns early
            // and ResolutionInfo stays null.
            return !(QueryParameters?.IsEmpty ?? true);
        }

        public void ExtractParameterInfo(FlowDocument document)
        {
            try
            {
                if (!CanBuild())
                    return;

                ResolutionInfo = new();
                BuildExpressionsInfos(document);
            }
            catch (Exception)
            {
                // Any failure while scanning the document surfaces as a bad-request error, and the
                // original exception is not passed on.
                throw new SelmerelApiBadRequestException(Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text);
            }
        }

        private void BuildExpressionsInfos(FlowDocument document)
        {
            document?.Actions
                .Where(action => action.ItemData is IBuildDynamicExpressions)
                .Select(x => x.ItemData)
                .ForEach(Add);
        }

        private void Add(IFlowItemData itemData)
        {
            var info = new ParamResolutionInfo
            {
                ActionName = itemData.Name,
                Action = (IBuildDynamicExpressions)itemData,
                ReplacementInfo = null!
            };

            ResolutionInfo?.Add(info);
        }

        internal void AssignPushdedInfo(PushdownActionInfo info)
        {
            if (info is null)
                return;

            // Nothing happens when ResolutionInfo is null, that is, when the request had no query
            // parameters.
            ResolutionInfo?.ForEach(expInfo =>
            {
                if (expInfo is null)
                    return;

                expInfo.ReplacementInfo = info.DynamicParametersInfo[expInfo?.ActionName];
            });
        }
    }
}
