/*
 * Extension methods on REST response item data that decide whether a response can be paginated,
 * which content type to report and which output layout to use. CanPaginate requires every
 * condition: no body-text mode, Offset pagination, status 200, JSON or XML format and a Body
 * layout with a "root" child. IsPaginated and IsPagintedResponse build on it, and the latter also
 * requires an API runtime. GetOuputMeta switches to a cursor-augmented body layout when pagination
 * applies.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST
{
    public static class RestResponseExtensionMethods
    {
        public static bool IsPagintedResponse(this DataflowItemDataRestResponse itemData, DataflowRuntimeContext context) 
            => context.IsApiRuntime && CanPaginate(itemData); 
        
        public static bool CanPaginate(this DataflowItemDataRestResponse itemData)
            => !itemData.UseBodyText
                && itemData.ResponseOptions.PaginationPattern == RestPaginationPattern.Offset
                && itemData.HttpStatusCode == System.Net.HttpStatusCode.OK 
                && IsPaginateSupportedContentType(itemData) 
                && IsBodyCollection(itemData);
        
        private static bool IsPaginateSupportedContentType(this DataflowItemDataRestResponse itemData)
            => itemData.ResponseFormat == RestFormatType.Xml || itemData.ResponseFormat == RestFormatType.Json;
        
        /// <summary>
        /// The response counts as a collection when the referenced "Body" layout has a child named
        /// "root", since IndexOf returns -1 when it does not.
        /// </summary>
        public static bool IsBodyCollection(this DataflowItemDataRestResponse itemData)
        {
            var referencedIndex = itemData.OutboundMeta.GetReferencedIndex("Body");
            var bodyMeta = itemData.OutboundMeta.GetReferencedAt(referencedIndex);
            var index = bodyMeta.Children.IndexOf("root");
            return index > -1;
        }

        /// <summary>
        /// A ContentType that is not null or whitespace wins. Otherwise the value is derived from a
        /// RestFormatType description.
        /// </summary>
        public static string GetContentType(this DataflowItemDataRestResponse itemData)
        {
            if (!string.IsNullOrWhiteSpace(itemData.ContentType))
            {
                return itemData.ContentType;
            }

            var responseFormat = itemData.ResponseFormat;
            if (responseFormat != RestFormatType.Json)
            {
                return responseFormat.GetDescription();
            }

            return RestFormatType.Xml.GetDescription();
        }
        
        public static bool IsMultipartResponse(this DataflowItemDataRestResponse itemData)
        {
            // Exact string comparison against ContentType.
            return itemData.ContentType == "multipart/form-data";
        }
        
        public static bool IsGraphQLResponse(this DataflowItemDataRestResponse itemData)
        {
            return itemData.ContentType == "GraphQL";
        }


        public static bool IsPaginated(this DataflowItemDataRestResponse response)
        {
            return CanPaginate(response);
        }

        /// <summary>
        /// A paginated response gets its body layout with cursor fields from
        /// RestPublishingLayoutHandler. Every other response uses the output layout's meta
        /// unchanged.
        /// </summary>
        public static IMetaObject GetOuputMeta(this DataflowItemDataRestResponse response)
        {
            if (response.IsPaginated())
            {
                var layoutHandler = new RestPublishingLayoutHandler(response);
                return layoutHandler.BodyMetaWithCursor();
            }

            return response.OutputLayout.Meta;
        }
    }
}
