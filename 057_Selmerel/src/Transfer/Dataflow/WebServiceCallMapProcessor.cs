using Selmerel.Core;
using WcfSamples.DynamicProxy;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Calls the web service method of a web service map once per mapped record and returns its
    /// result.
    /// </summary>
    internal class WebServiceCallMapProcessor : LookupProcessorBase
    {
        public WebServiceCallMapProcessor(DataflowRuntimeContext context, DataflowItemDataWebServiceCallMap transformation)
            : base(context, transformation)
        {
        }

        protected new DataflowItemDataWebServiceCallMap Transformation => (DataflowItemDataWebServiceCallMap)base.Transformation;

        protected DynamicProxy Proxy { get; private set; }

        protected MethodMetaObject MethodMeta { get; private set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Proxy = Transformation.ServiceInfo.CreateProxy();
            var methodInfo = Proxy.ObjectType.GetMethod(Transformation.ServiceInfo.MethodName);
            MethodMeta = NetMetaCache.GetMeta(methodInfo, Name);
        }

        protected override void OnClose()
        {
            base.OnClose();
            CloseProxy();
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            CloseProxy();
        }

        private void CloseProxy()
        {
            if (Proxy != null)
            {
                Proxy.Close();
            }
        }

        public override object Process(RecordObject mapped)
        {
            try
            {
                // The request is the first referenced record of the map's input.
                var rootMessage = (RecordObject)mapped.GetReferenced(0);
                rootMessage.Meta = MethodMeta.Inbound;

                return MethodMeta.Invoke(Proxy.ObjectInstance, mapped);
            }
            catch (CPException ex)
            {
                throw new TransferException($"{ex.Message} : Error calling webservice. {ex}", Name);
            }
        }
    }
}
