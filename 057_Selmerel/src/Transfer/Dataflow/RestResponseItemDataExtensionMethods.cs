using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Paging and content type of a REST response step.
    /// </summary>
    public static class RestResponseItemDataExtensionMethods
    {
        /// <summary>
        /// Paging applies only at API runtime and only when CanPaginate holds.
        /// </summary>
        public static bool IsPagintedResponse(this DataflowItemDataRestResponse itemData, DataflowRuntimeContext context)
            => context.IsApiRuntime && itemData.CanPaginate();

        /// <summary>
        /// Only offset paging of a 200 JSON or XML collection body is supported; raw body text
        /// disables it.
        /// </summary>
        public static bool CanPaginate(this DataflowItemDataRestResponse itemData)
            => !itemData.UseBodyText
               && itemData.ResponseOptions.PaginationPattern == Selmerel.Core.RestPaginationPattern.Offset
               && itemData.HttpStatusCode == System.Net.HttpStatusCode.OK
               && itemData.ResponseFormat is RestFormatType.Xml or RestFormatType.Json
               && itemData.IsBodyCollection();

        /// <summary>
        /// The body counts as a collection only when its "Body" layout has a child named "root".
        /// </summary>
        public static bool IsBodyCollection(this DataflowItemDataRestResponse itemData)
        {
            var bodyMeta = itemData.OutboundMeta.GetReferencedAt(itemData.OutboundMeta.GetReferencedIndex("Body"));
            return bodyMeta.Children.IndexOf("root") > -1;
        }

        /// <summary>
        /// An explicit content type wins; otherwise non-JSON formats use their own description and
        /// JSON falls through to the XML description.
        /// </summary>
        public static string GetContentType(this DataflowItemDataRestResponse itemData)
        {
            if (!string.IsNullOrWhiteSpace(itemData.ContentType))
                return itemData.ContentType;

            return itemData.ResponseFormat != RestFormatType.Json
                ? itemData.ResponseFormat.GetDescription()
                : RestFormatType.Xml.GetDescription();
        }
    }
}
