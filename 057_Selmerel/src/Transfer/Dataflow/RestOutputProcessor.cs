using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    internal class RestOutputProcessor : AsyncProcessorBase
    {
        private DataflowItemDataRestOutput Output;


        public RestOutputProcessor(DataflowItemDataRestOutput output, IFlowRuntimeContext context)
            : base(output.Name)
		{
			Output = output;
			Context = context;
		}

        public override IScopedProcessContext CreateContext()
        {
            return new ScopedProcessorContext();
        }

        public override void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
        {
            // Slot 0 of the mapped record holds the response info and slot 1 the request
            // parameters.
            var data = (task?.Mapped?.Referenced[0] as RecordObject);

            // build a dummy layout if the user just drags and drops
            if (data.Referenced[0] == null)
            {
                data.SetReferenced(Output.BuildResponseInfo(), 0);
            }

            var info = data?.Referenced[0] as RecordObject;
            // The status code always comes from the node's HttpStatusCode and overwrites any
            // mapped value.
            ResponseMetaHandler.SetHttpStatusCode(info, (int)Output.HttpStatusCode);

            // Set the content if users only want a simple text body.
            if (Output.UseBodyText)
            {
                // In simple-text mode the content is read from the parameters record in slot 1
                // and written as the response string.
                var requestParameters = data.Referenced[1] as RecordObject;
                string content = ResponseMetaHandler.GetContent(requestParameters);
                ResponseMetaHandler.SetStringContent(info, content);
                ResponseMetaHandler.SetResponseContentType(info, Output.ContentType);
            }

            rtc.Process(task.Mapped, 0, null);
        }

        /// <summary>
        /// Passes on the released objects one at a time, only as the caller asks for them.
        /// </summary>
        public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
        {
            foreach (var task in rtc.Release(tc))
            {
                yield return task;
            }
        }
    }
}
