/*
 * Executes a web service transformation at run time. Initialization creates a dynamic proxy from
 * the item's WebServiceInfo, finds the configured method on the proxy type by name and takes its
 * meta from NetMetaCache; close and terminate both close the proxy. For each task, the first
 * referenced record gets the method's inbound meta and the mapped object is passed to Invoke. A
 * single data object result becomes one output row, and an enumerable result becomes one row per
 * element, each tagged with the item's display meta. GetOutputObject makes the same call but
 * returns a single object.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using WcfSamples.DynamicProxy;
using System.Reflection;

namespace Selmerel.Transfer.Dataflow
{
    class WebServiceCallTransformProcessor : AsyncSetProcessorBase
    {
        readonly DataflowItemDataWebServiceCallTransform _WebServiceCallTransformation;

        public WebServiceCallTransformProcessor(DataflowRuntimeContext context,
                                                DataflowItemDataWebServiceCallTransform transformation) : base(context.Action.Name)
        {
            _WebServiceCallTransformation = transformation;
        }

        protected DataflowItemDataWebServiceCallTransform WebServiceCallTransformation
        {
            get { return _WebServiceCallTransformation; }
        }

        protected DynamicProxy Proxy
        {
            get;
            private set;
        }

        protected MethodMetaObject MethodMeta
        {
            get;
            private set;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Proxy = WebServiceCallTransformation.ServiceInfo.CreateProxy();
            // The lookup is by name only: GetMethod returns null when no such method exists and
            // throws AmbiguousMatchException when the name is overloaded.
            MethodInfo method = Proxy.ObjectType.GetMethod(WebServiceCallTransformation.ServiceInfo.MethodName);
            MethodMeta = NetMetaCache.GetMeta(method, Name);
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
            // Proxy is still null if OnInitialize never reached the assignment, so close and
            // terminate skip it.
            if (Proxy != null)
            {
                Proxy.Close();
            }
        }

        public override void Process(IDataflowTask task)
        {
            var obj = (RecordObject) task.Mapped.GetReferenced(0);
            // The record's meta is replaced before Invoke reads task.Mapped.
            obj.Meta = MethodMeta.Inbound;
            object returnObj = MethodMeta.Invoke(Proxy.ObjectInstance, task.Mapped);

            // A result that is neither a data object nor enumerable, including null, produces no
            // output row.
            if (returnObj is IDataObject)
            {
               RaiseCompleted((IDataObject)returnObj);
            }
            else if (returnObj is System.Collections.IEnumerable)
            {
                // Each element must be an IDataObject, or the foreach cast throws
                // InvalidCastException.
                foreach (IDataObject returnObject in (System.Collections.IEnumerable)returnObj)
                {
                    RaiseCompleted(returnObject);
                }
            }
        }

        private void RaiseCompleted(IDataObject obj)
        {
            // The service result becomes a cached RecordObject, relabelled with the display meta
            // before it is passed on.
            RecordObject outputObj = Context.GetFromCacheOrCreate(obj);
            outputObj.Meta = WebServiceCallTransformation.DisplayMeta;
            RaiseTaskCompleted(outputObj);
        }

        public IDataObject GetOutputObject(IDataflowTask task)
        {
            try
            {
                var inbound = (RecordObject) task.Mapped.GetReferenced(0);
                inbound.Meta = MethodMeta.Inbound;
                // Starts as an empty display-meta object. A single result replaces it, while the
                // elements of an enumerable result are appended to its first child list.
                var returnObj = Context.GetFromCacheOrCreate(WebServiceCallTransformation.DisplayMeta);
                object objResult = MethodMeta.Invoke(Proxy.ObjectInstance, task.Mapped);
                if (objResult is IDataObject)
                {
                    var outputObj = Context.GetFromCacheOrCreate(objResult as IDataObject);
                    outputObj.Meta = WebServiceCallTransformation.DisplayMeta;
                    returnObj = outputObj;
                }
                else if (objResult is System.Collections.IEnumerable)
                {
                    foreach (IDataObject returnObject in (System.Collections.IEnumerable)objResult)
                    {
                        RecordObject outputobj = Context.GetFromCacheOrCreate(returnObject);
                        outputobj.Meta = WebServiceCallTransformation.DisplayMeta;
                        returnObj.Children[0].Add(outputobj);
                    }
                }

                return returnObj;
            }
            catch (CPException ex)
            {
                // Only CPException is caught: it is reported through RaiseUnhandledException and
                // the caller gets null, while other exceptions propagate.
                RaiseUnhandledException(new TransferException(string.Format("{0} : Error calling webservice. {1}", ex.Message, ex), Name));
                return null;
            }

        }
    }
}
