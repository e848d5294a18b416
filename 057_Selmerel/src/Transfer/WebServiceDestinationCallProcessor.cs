/*
 * Calls a web service method once per record. OnInitialize builds a dynamic proxy from the
 * destination's service info, builds the destination's meta objects, and resolves the configured
 * method name to a MethodMetaObject. Process takes the record's first referenced record as the
 * request message, assigns it the method's inbound meta, invokes the method on the proxy instance
 * and returns the result. Close and Terminate both close the proxy if one was created. Process
 * depends on OnInitialize having set Proxy and MethodMeta.
 */
using System.Reflection;
using System.ServiceModel.Channels;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using WcfSamples.DynamicProxy;

namespace Selmerel.Transfer
{
    internal class WebServiceDestinationCallProcessor : FlowProcessor, ISingleProcessor
    {
        public WebServiceDestinationCallProcessor(DataflowRuntimeContext context,
            DataflowItemDataDestinationWebService dataflowItemDataDestinationWebService)
        {
            Context = context;
            _WebServiceCall = dataflowItemDataDestinationWebService;
            Name = _WebServiceCall.Name;
        }
        
        readonly DataflowItemDataDestinationWebService _WebServiceCall;
        protected DataflowItemDataDestinationWebService WebServiceCall => _WebServiceCall;

        protected DynamicProxy Proxy { get; private set; }

        protected MethodMetaObject MethodMeta { get; private set; }

        protected override void OnInitialize()
        {
            Proxy = WebServiceCall.ServiceInfo.CreateProxy();

            WebServiceCall.BuildMetaObjects();
            // Type.GetMethod with a name alone throws AmbiguousMatchException when the proxy type
            // has overloads of that name.
            var methodInfo = Proxy.ObjectType.GetMethod(WebServiceCall.ServiceInfo.MethodName);
            MethodMeta = NetMetaCache.GetMeta(methodInfo, Name);
        }

        protected override void OnClose()
        {
            CloseProxy();
        }

        protected override void OnTerminate()
        {
            CloseProxy();
        }

        public object Process(RecordObject mapped)
        {
            try
            {
                // Reference index 0 holds the root request message; its meta is replaced so the
                // call reads it with the method's inbound shape.
                RecordObject rootMessage = (RecordObject)mapped.GetReferenced(0);
                rootMessage.Meta = MethodMeta.Inbound;

                // Make the call
                var result = MethodMeta.Invoke(
                    Proxy.ObjectInstance,
                    rootMessage,
                    null);
                return result;
            }
            catch (CPException ex)
            {
                // Only CPException is wrapped, tagged with this processor's name; any other
                // exception passes through unchanged.
                throw new TransferException($"{ex.Message} : Error calling webservice. {ex}", Name);
            }
        }

        private void CloseProxy()
        {
            // Proxy is still null when closing happens before OnInitialize has assigned it.
            if (Proxy != null)
            {
                Proxy.Close();
            }
        }
    }
}
