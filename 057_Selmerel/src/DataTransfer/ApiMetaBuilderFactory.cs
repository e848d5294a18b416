/*
 * Turns a raw request body into a MetaObject tree named Body, choosing the builder from the
 * content type.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class ApiMetaBuilderFactory
{
    public static MetaObject GetBody(string contentType, string rawBody)
    {
        // A null or whitespace body gives an empty MetaObject rather than null.
        if (string.IsNullOrWhiteSpace(rawBody))
        {
            return new MetaObject();
        }

        var headerContentType = contentType;

        // JSON is chosen only if the text also parses. Invalid JSON falls through the later checks
        // and, with a JSON type, ends at null.
        if (ApiContentTypeChecker.IsJsonContentType(contentType) && JsonValidator.ValidateJson(rawBody).IsValid)
        {
            return new JsonTextMetaBuilder(rawBody, "Body").Build();
        }
        if (ApiContentTypeChecker.IsUrlEncodedType(contentType))
        {
            return new EncodedUrlMetaBuilder(rawBody, "Body").Build();
        }
        if (ApiContentTypeChecker.IsMultipartContentType(contentType))
        {
            return new MultipartMetaBuilder(rawBody, "Body").Build();
        }
        if (ApiContentTypeChecker.IsSOAPXmlContentType(contentType))
        {
            return new XmlTextMetaBuilder(rawBody, "Body", false).CleanAndBuild();
        }

        // Content types that match none of the checks return null.
        return null;
    }

    /// <summary>
    /// Enum form: it has no empty check, no JSON validation and no XML case; any other format
    /// returns null.
    /// </summary>
    public static MetaObject GetBody(RestFormatType contentType, string rawBody)
    {
        return contentType switch
        {
            RestFormatType.Urlencoded => new EncodedUrlMetaBuilder(rawBody, "Body").Build(),
            RestFormatType.Multipart => new MultipartMetaBuilder(rawBody, "Body").Build(),
            RestFormatType.Json => new JsonTextMetaBuilder(rawBody, "Body").Build(),
            _ => null,
        };
    }
}
