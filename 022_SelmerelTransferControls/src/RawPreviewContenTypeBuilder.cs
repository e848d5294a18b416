/*
 * Reports application/json for any content type the checker classes as GraphQL, matching the JSON
 * body sent for GraphQL; other types pass through unchanged.
 */
using Selmerel.Core;

namespace Selmerel.TransferControls;

public class RawPreviewContenTypeBuilder
{
    public static string GetContentTypeForCurl(string itemDataInputContentType)
    {
        if (ApiContentTypeChecker.IsGraphQLContentType(itemDataInputContentType))
        {
            return "application/json";
        }
        return itemDataInputContentType;
    }
}
