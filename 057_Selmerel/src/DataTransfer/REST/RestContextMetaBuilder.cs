/*
 * Builds a MetaObject named "RestRequestContext" that nests the REST parameter meta, the custom
 * header meta and the request info meta, always in that order. The parameterless constructor
 * leaves both stored metas null, so its result holds only the request info.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST
{
    public class RestContextMetaBuilder
    {
        /// <summary>
        /// Null when the parameterless constructor is used; a null or element-less meta is left out
        /// of the context.
        /// </summary>
        private readonly MetaObject ParameterMeta;
        private readonly MetaObject CustomHeaderMeta;

        public RestContextMetaBuilder() { }
        public RestContextMetaBuilder(MetaObject parameterMeta, MetaObject customHeaderMeta)
        {
            ParameterMeta = parameterMeta;
            CustomHeaderMeta = customHeaderMeta;
        }


        /// <summary>
        /// Each call creates a fresh context object, so the stored metas are only nested into it
        /// and are never changed.
        /// </summary>
        internal MetaObject BuildContextMeta(IShowRequestInfoMeta requestItem)
        {
            var ContextMeta = new MetaObject("RestRequestContext");

            AddParametersMeta(ContextMeta);

            AddHeadersMeta(ContextMeta);

            AddRequestInfoMeta(requestItem, ContextMeta);

            return ContextMeta;

        }

        private static void AddRequestInfoMeta(IShowRequestInfoMeta requestItem, MetaObject ContextMeta)
        {
            var RequestMetaObject = RequestMetaHandler.GetRequestInfo(requestItem);
            ContextMeta.AddMeta(RequestMetaObject, RequestMetaObject.Name);
        }

        private void AddHeadersMeta(MetaObject ContextMeta)
        {
            // With a null meta the ?. makes the Count null and the comparison false, so both a
            // null meta and an empty meta are skipped.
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
