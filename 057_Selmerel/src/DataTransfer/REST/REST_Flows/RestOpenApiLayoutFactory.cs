/*
 * Creates the layout description for a REST OpenAPI body. Multipart content types get the
 * multipart subtype, whose supported field properties differ, and every other content type gets
 * the base type. Both receive the same name, content type, layout and output flag.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public static class RestOpenApiLayoutFactory
    {
        public static RestOpenApiLayoutInfo GetLayout(string name, BaseLayout layout, string contentType, bool isOutputLayout = false)
        {
            // The content type alone picks the subtype; isOutputLayout is only stored here, and
            // the multipart type reads it later to choose its field properties.
            return
                ApiContentTypeChecker.IsMultipartContentType(contentType)
                    ? MultipartLayout(name, layout, contentType, isOutputLayout)
                    : DefaultLayout(name, layout, contentType, isOutputLayout);
        }

        private static RestOpenApiLayoutInfo DefaultLayout(string name, BaseLayout layout, string contentType, bool isOutputLayout)
        {
            return new RestOpenApiLayoutInfo
            {
                Name = name,
                ContentType = contentType,
                Layout = layout,
                IsOutputLayout = isOutputLayout
            };
        }

        private static RestOpenApiLayoutInfo MultipartLayout(string name, BaseLayout layout, string contentType, bool isOutputLayout)
        {
            return new RestOpenApiMultipartLayoutInfo
            {
                Name = name,
                ContentType = contentType,
                Layout = layout,
                IsOutputLayout = isOutputLayout
            };
        }
    }
}
