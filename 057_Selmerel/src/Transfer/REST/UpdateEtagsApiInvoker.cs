/*
 * Handles REST responses in an ETag exchange that goes through the host's ETag cache, keyed by the
 * context's ETagKey. A good reply that carries an ETag has that ETag stored, and then the request
 * is sent again. A 412 Precondition Failed reply removes the cached ETag and also resends. Each
 * resent reply comes back through this same handler, and replies matching none of the checks go to
 * the base invoker.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using DataflowItemDataRestOpenApi = Selmerel.Transfer.Dataflow.DataflowItemDataRestOpenApi;

namespace Selmerel.Transfer.Rest
{
    public class UpdateEtagsApiInvoker : RestApiInvoker
    {
        public UpdateEtagsApiInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
            : base(itemData, context)
        {
        }


        /// <summary>
        /// A null host or a null cache turns the deposit and removal below into no-ops.
        /// </summary>
        private static TransferServer Host => (TransferServer)JaldaLinContext.Host;


        protected override void ProcessResponse(RestApiContext context)
        {
            if (context.IsGoodRespWithEtag())
            {
                DepositEtag(context);
                ReRun(context);
                return;
            }

            if (context.IsFailureToGetEtag())
            {
                // A reply for which no ETag could be obtained stops processing with an exception
                // and does not reach the base handler.
                throw new Exception(Localizable.Strings.UnableToGetEtag);
            }

            if (context.IsPreConditionFailed())
            {
                TraceHandler.Etag412();

                RemoveEtag(context);
                ReRun(context);

                return;
            }

            base.ProcessResponse(context);
        }


        private void ReRun(RestApiContext context)
        {
            context.MakeCall(TraceHandler);
            ProcessResponse(context);
        }


        private void RemoveEtag(RestApiContext context)
        {
            Host?.EtagCache?.Remove(context.ETagKey);
        }


        private void DepositEtag(RestApiContext context)
        {
            ETagCachedItem item = new ETagCachedItem(context.ResponseContent.ETag);

            Host?.EtagCache?.Deposit(context.ETagKey, item);

            TraceHandler?.EtagRecievedSendingUpdate();
        }
    }
}
