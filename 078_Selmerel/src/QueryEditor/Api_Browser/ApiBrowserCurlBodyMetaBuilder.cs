/*
 * Builds body metadata for a parsed cURL request by choosing a text meta builder from the
 * request's format. When JSON reading fails, it retries the body as URL-encoded form data. The
 * latest result is held in a static field shared by all callers.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.QueryEditor.Api_Browser;

internal class ApiBrowserCurlBodyMetaBuilder
{
    /// <summary>
    /// Returned unchanged for a null request, so such a call yields whatever the previous call
    /// built.
    /// </summary>
    private static MetaObject _bodyMeta = new();

    public static MetaObject Build(RestFormatType formatType, CurlRequest curlRequest)
    {
        try
        {
            if (curlRequest == null)
            {
                return _bodyMeta;
            }
            // Formats the factory has no builder for give null here.
            _bodyMeta = ApiBrowserCurlBodyMetaBuilderFactory.GetCurlBodyMetaBuilder(formatType, curlRequest.Body)?.Build();
            
            return _bodyMeta;
        }
        catch (JsonReaderException)
        {
            // A body that fails JSON reading, such as a=1&b=2, is rebuilt as URL-encoded, and the
            // request's content type is changed to match.
            _bodyMeta = ApiBrowserCurlBodyMetaBuilderFactory.GetCurlBodyMetaBuilder(RestFormatType.Urlencoded, curlRequest.Body)?.Build();
            
            curlRequest.ContentType = "application/x-www-form-urlencoded";

            return _bodyMeta;
        }
    }
}

public class ApiBrowserCurlBodyMetaBuilderFactory
{
    public static TextMetaBuilder GetCurlBodyMetaBuilder(RestFormatType contentType, string text)
    {
        // Unlisted formats give null, which Build passes on as a null meta.
        return contentType switch
        {
            RestFormatType.Urlencoded => new EncodedUrlMetaBuilder(text, "Body", false),
            RestFormatType.Multipart => new MultipartMetaBuilder(text, "Body", false),
            RestFormatType.Json => new JsonTextMetaBuilder(text, "Body", false, false),
            RestFormatType.Xml => new XmlTextMetaBuilder(text, "Body", false),
            _ => null,
        };
    }
}
