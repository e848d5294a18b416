using System;

namespace Selmerel.Core;

/// <summary>
/// Tells what kind of body a REST content type describes. Only the media type counts: parameters
/// such as "; charset=utf-8" and letter case are ignored. "GraphQL" and "Raw" are the product's own
/// content types for GraphQL queries and bodies sent as they are.
/// </summary>
public static class ApiContentTypeChecker
{
    public static bool IsJsonContentType(string contentType)
    {
        var mediaType = GetMediaType(contentType);
        return mediaType == CoreConstants.JsonContentType || mediaType.EndsWith("+json", StringComparison.Ordinal);
    }

    public static bool IsUrlEncodedType(string contentType)
    {
        return GetMediaType(contentType) == CoreConstants.ApplicationFormContentType;
    }

    public static bool IsMultipartContentType(string contentType)
    {
        return GetMediaType(contentType).StartsWith("multipart/", StringComparison.Ordinal);
    }

    public static bool IsGraphQLContentType(string contentType)
    {
        var mediaType = GetMediaType(contentType);
        return mediaType == CoreConstants.GraphQLContentType.ToLowerInvariant() || mediaType == CoreConstants.ApplicationGraphQLContentType;
    }

    public static bool IsRawContentType(string contentType)
    {
        return GetMediaType(contentType) == CoreConstants.RawContentType.ToLowerInvariant();
    }

    /// <summary>
    /// SOAP 1.1 bodies are text/xml, SOAP 1.2 bodies application/soap+xml.
    /// </summary>
    public static bool IsSOAPXmlContentType(string contentType)
    {
        var mediaType = GetMediaType(contentType);
        return mediaType == CoreConstants.XmlFormat || mediaType == "application/soap+xml";
    }

    /// <summary>
    /// The format of a response with this content type; None for a type the product cannot read.
    /// </summary>
    public static RestFormatType GetRestFormatType(string contentType)
    {
        var mediaType = GetMediaType(contentType);

        if (IsJsonContentType(mediaType))
            return RestFormatType.Json;
        if (mediaType is "application/xml" or CoreConstants.XmlFormat || mediaType.EndsWith("+xml", StringComparison.Ordinal))
            return RestFormatType.Xml;
        if (mediaType == CoreConstants.TextPlainContentType)
            return RestFormatType.Text;
        if (mediaType == CoreConstants.JavaScriptContentType)
            return RestFormatType.Javascript;
        if (mediaType == CoreConstants.HTMLContentType)
            return RestFormatType.Html;
        if (IsUrlEncodedType(mediaType))
            return RestFormatType.Urlencoded;
        if (IsMultipartContentType(mediaType))
            return RestFormatType.Multipart;
        if (IsGraphQLContentType(mediaType))
            return RestFormatType.GraphQL;

        return RestFormatType.None;
    }

    /// <summary>
    /// A content type is supported when its format is known or the body is sent raw.
    /// </summary>
    public static bool IsSupportedContentType(string contentType)
    {
        return GetRestFormatType(contentType) != RestFormatType.None || IsRawContentType(contentType);
    }

    private static string GetMediaType(string contentType)
    {
        if (string.IsNullOrWhiteSpace(contentType))
            return string.Empty;

        var separator = contentType.IndexOf(';');
        return (separator < 0 ? contentType : contentType.Substring(0, separator)).Trim().ToLowerInvariant();
    }
}
