/*
 * Assembles a RestRequestContext meta from, in this order, the parameter meta, the custom header
 * meta and the request info meta derived from the given request item.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public class RestContextMetaBuilder
    {
        private readonly MetaObject CustomHeaderMeta;
        private readonly MetaObject ParameterMeta;

        /// <summary>
        /// With this constructor both metas stay null, so the context holds only the request info
        /// meta.
        /// </summary>
        public RestContextMetaBuilder()
        {
        }

        public RestContextMetaBuilder(MetaObject parameterMeta, MetaObject customHeaderMeta)
        {
            this.ParameterMeta = parameterMeta;
            this.CustomHeaderMeta = customHeaderMeta;
        }

        internal MetaObject BuildContextMeta(IShowRequestInfoMeta requestItem)
        {
            MetaObject ContextMeta = new MetaObject("RestRequestContext");

            AddParametersMeta(ContextMeta);
            AddHeadersMeta(ContextMeta);
            AddRequestInfoMeta(requestItem, ContextMeta);
            return ContextMeta;
        }

        private static void AddRequestInfoMeta(IShowRequestInfoMeta requestItem, MetaObject ContextMeta)
        {
            var requestMeta = RequestMetaHandler.GetRequestInfo(requestItem);
            ContextMeta.AddMeta(requestMeta, requestMeta.Name);
        }

        private void AddHeadersMeta(MetaObject ContextMeta)
        {
            // A null or element-less meta is skipped, so an empty header or parameter section
            // never appears in the context.
            if (CustomHeaderMeta?.Elements.Count > 0)
            {
                ContextMeta.AddMeta(CustomHeaderMeta, CustomHeaderMeta.Name);
            }
        }

        private void AddParametersMeta(MetaObject ContextMeta)
        {
            if (ParameterMeta?.Elements.Count > 0)
            {
                ContextMeta.AddMeta(ParameterMeta, ParameterMeta.Name);
            }
        }
    }
}
