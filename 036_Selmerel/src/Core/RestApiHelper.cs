/*
 * Finds and fills {name} placeholders in REST URLs and builds paths and query strings. The
 * GetUrlParametersFrom methods join base URL and resource with JoinPath, split the result into
 * segments through System.Uri or on '/', URL-decode each segment and pass it to
 * GetUrlParameterFromSegment; every name found becomes a string parameter located in the Url.
 * BuildUrlParam and GetUrlParametersFromApiBaseUrl use the same brace form the other way round.
 * The rest parse query text, check URLs and resource paths, and tell file paths from text.
 */
using System.Net;
using System.Text;
using static Selmerel.Localization.Localizable;
using RestSharp;

namespace Selmerel.Core;

public static class RestApiHelper
{
    private const string prefix = "{";
    private const char postfix = '}';

    public static List<RestParameterProperties> GetUrlParametersFromApiUrl(string baseUrl, string resource,
        bool CanRaiseException = true)
    {
        var result = new List<RestParameterProperties>();

        if (string.IsNullOrEmpty(resource))
        {
            return result;
        }
        if (string.IsNullOrEmpty(baseUrl))
        {
            if (CanRaiseException)
            {
                throw new Exception(Messages.BaseUrlIsEmpty.Text);
            }
            return result;
        }

        GetUrlParametersFromUrl(result, baseUrl, resource);

        return result;
    }

    private static void GetUrlParametersFromUrl(List<RestParameterProperties> urlParams, string baseUrl, string resource)
    {
        // new Uri throws UriFormatException if the joined text is not an absolute URI.
        var uri = new Uri(JoinPath(false, baseUrl, resource));
        foreach (var path in uri.Segments)
        {
            // Uri segments may carry percent-escaped braces, so each is decoded before scanning;
            // UrlDecode also turns '+' into a space.
            var containerName = GetUrlParameterFromSegment(WebUtility.UrlDecode(path));
            foreach (var item in containerName)
            {
                urlParams.Add(new RestParameterProperties
                {
                    Name  = item,
                    ParameterType = RestParameterLocationType.Url,
                    DataType = DataType.String,
                    IsResourceParameter = true
                });
            }
        }
    }
        
    /// <summary>
    /// Empty input or a malformed URL gives an empty list here rather than an exception.
    /// </summary>
    public static List<RestParameterProperties> GetUrlParametersFromApiUrlWithoutException(string baseUrl, string resource)
    {
        var result = new List<RestParameterProperties>();

        if (string.IsNullOrEmpty(resource))
        {
            return result;
        }
        
        if (string.IsNullOrEmpty(baseUrl))
        {
            return result;
        }

        try
        {
            GetUrlParametersFromUrl(result, baseUrl, resource);
        }
        catch (UriFormatException)
        {
            // A joined text that is not an absolute URI yields no parameters.
        }

        return result;
    }

    public static List<RestParameterProperties> GetUrlParametersFromSharedBaseUrl(string baseUrl)
    {
        var result = new List<RestParameterProperties>();

        if (string.IsNullOrEmpty(baseUrl))
        {
            throw new Exception(Messages.BaseUrlIsEmpty.Text);
        }

        var segments = JoinPath(false, baseUrl).Split('/');
        foreach (var path in segments)
        {
            var containerName = GetUrlParameterFromSegment(WebUtility.UrlDecode(path));
            foreach (var item in containerName)
            {
                result.Add(new RestParameterProperties
                {
                    Name  = item,
                    ParameterType = RestParameterLocationType.Url,
                    DataType = DataType.String
                });
            }
        }
        
        return result;
    }

    /// <summary>
    /// Only an empty resource short-circuits; a null or empty baseUrl is simply skipped by
    /// JoinPath.
    /// </summary>
    public static List<RestParameterProperties> GetUrlParametersFromApiResourcePath(string baseUrl, string resource)
    { 
        var result = new List<RestParameterProperties>();

        if (string.IsNullOrEmpty(resource))
        {
            return result;
        }

        var segments = JoinPath(false, baseUrl, resource).Split('/');
        foreach (var path in segments)
        {
            var containerName = GetUrlParameterFromSegment(WebUtility.UrlDecode(path));
            foreach (var item in containerName)
            {
                result.Add(new RestParameterProperties
                {
                    Name  = item,
                    ParameterType = RestParameterLocationType.Url,
                    DataType = DataType.String
                });
            }
        }

        return result;
    }
    
    /// <summary>
    /// Each '{' pairs with the next '}' after it: "{a}-{b}" gives a and b, "{a{b}" gives "a{b"
    /// because braces do not nest, "{}" gives an empty name, and an unclosed '{' ends the scan.
    /// </summary>
    private static List<string> GetUrlParameterFromSegment(string segment)
    {
        var parms = new List<string>();

        var start = segment.IndexOf(prefix);
        while (start > -1)
        {
            var pos = segment.IndexOf(postfix, start);
            if (pos < 0)
            {
                break;
            }

            parms.Add(segment.Substring(start + 1, pos - 1 - start));

            start = segment.IndexOf(prefix, pos + 1); // position after postfix
        }

        return parms;
    }

    public static string GetUrlParametersFromApiBaseUrl(string baseUrl, IEnumerable<RestParameterProperties> urlParameters)
    {
        var baseUri = WebUtility.UrlDecode(baseUrl);
        foreach (var param in urlParameters)
        {
            if (baseUri.Contains($"{prefix}{param.Name}{postfix}"))
            {
                baseUri = baseUri.Replace($"{prefix}{param.Name}{postfix}", param.Value ?? string.Empty);
            }
        }

        return baseUri;
    }
    
    /// <summary>
    /// Turns "a=1&amp;b=2" into a=1 and b=2 without URL-decoding. Only the first two '=' parts
    /// count, so "a=1=2" gives 1; a pair without '=' throws IndexOutOfRangeException and a repeated
    /// key throws ArgumentException.
    /// </summary>
    public static Dictionary<string, string> ParseQueryParameters(string queryParameters)
    {
        if (string.IsNullOrEmpty(queryParameters))
        {
            return new Dictionary<string, string>();
        }
        
        return queryParameters.Split('&')
            .Select(p => p.Split('='))
            .ToDictionary(p => p[0], p => p[1]);
    }
    
    /// <summary>
    /// Trims all leading and trailing slashes from each token, skips null or empty tokens, joins
    /// with single slashes and starts with one only when beginWithSlash is set: (true, "/api/", "",
    /// "v1/") gives "/api/v1". A token of only slashes still adds a separator, so (false, "a", "/",
    /// "b") gives "a//b".
    /// </summary>
    public static string JoinPath(bool beginWithSlash, params string[] tokens)
    {
        if (tokens.Length == 0)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();
        var first = true;

        foreach (var segment in tokens)
        {
            if (string.IsNullOrEmpty(segment))
            {
                continue;
            }

            var path = segment;

            while (path.StartsWith("/"))
            {
                path = path[1..];
            }

            while (path.EndsWith("/"))
            {
                path = path[..^1];
            }

            if (beginWithSlash || !first)
            {
                sb.Append("/");
            }

            sb.Append(path);
            first = false;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Removes at most one slash from each end, unlike JoinPath: "//a//" gives "/a/".
    /// </summary>
    public static string CleanPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }

        if (path.StartsWith("/"))
        {
            path = path.Substring(1);
        }

        if (path.EndsWith('/'))
        {
            path = path.Substring(0, path.Length - 1);
        }

        return path;
    }

    /// <summary>
    /// Only absolute http or https URLs pass; relative text makes new Uri throw, which returns
    /// false.
    /// </summary>
    public static bool IsValidUrl(string url)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }
            
            var uri = new Uri(url);
            return Uri.UriSchemeHttps == uri.Scheme || Uri.UriSchemeHttp == uri.Scheme;
        }
        catch (UriFormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// Url-located parameters in list order, e.g. id then name, give "/{id}/{name}".
    /// </summary>
    public static string CreateApiPathWithUrlParameters(RestParameterPropertiesList parameters)
    {
        var builder = new StringBuilder();
        parameters.Where(p => p.ParameterType == RestParameterLocationType.Url)
            .ForEach(param => builder.Append("/{" + param.Name + "}"));

        return builder.ToString();
    }

    public static Url CreateQueryString(RestParameterPropertiesList parameters, string baseUrl)
    {
        var urlTemplate = new Url { Template = baseUrl };
        parameters.Where(p => p.ParameterType == RestParameterLocationType.Query)
            .ForEach(p => urlTemplate.AddQueryParameter(p.Name, p.Value, false));
        return urlTemplate;
    }
    
    public static string CreateQueryString(List<RestSharp.Parameter> parameters, RestParameterPropertiesList sendValueAsPlainTextParameters)
    {
        var url = new Url() { Template = string.Empty };
        
        parameters.Where(p => p.Type is ParameterType.QueryString)
            .ForEach(p => AddToUrlQueryParameters(url, p, sendValueAsPlainTextParameters));

        return url.GetFullUrl(true, true);
    }

    private static void AddToUrlQueryParameters(Url url, RestSharp.Parameter p, RestParameterPropertiesList sendValueAsPlainTextParameters)
    {
        // Names match case-sensitively and the first match wins; with no match the value is not
        // sent as plain text.
        var mappedParameter = sendValueAsPlainTextParameters.FirstOrDefault(s => s.Name == p.Name);
        url.AddQueryParameter(p.Name, p.Value?.ToString(), mappedParameter != null && mappedParameter.SendValueAsPlainText);
    }

    /// <summary>
    /// The scheme and authority of an absolute URL as written, e.g.
    /// "https://api.example.com:8443/v1/items?page=2" gives "https://api.example.com:8443".
    /// </summary>
    public static string ExtractBaseUrl(string url)
    {
        // Text without "://" is returned unchanged.
        var start = url.IndexOf("://", StringComparison.Ordinal);
        var end = start < 0 ? -1 : url.IndexOfAny(['/', '?', '#'], start + 3);
        return end < 0 ? url : url[..end];
    }

    public static string ExtractResourceWithoutBaseUrl(string baseUrl, string nextPageUrl)
    {
        return nextPageUrl.StartsWith(baseUrl) ? nextPageUrl[baseUrl.Length..] : nextPageUrl;
    }

    /// <summary>
    /// Flags a doubled slash, meaning an empty segment anywhere but the two ends: "/a//b" and "a//"
    /// are invalid, while "/", "/a/b/" and a single leading slash pass.
    /// </summary>
    public static bool InvalidResourcePath(string text)
    {
        if (text.Length == 1 && text == "/")
        {
            return false;
        }

        if (text.Count(x => x == '/') > 0)
        {
            var paths = text.Split('/');
            for (var i = 1; i < paths.Length; i++)
            {
                if (paths[i].Equals(string.Empty) && paths.Length - 1 != i)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A blank content type, or a method text equal to RestMethod.Get's description, is never
    /// unsupported; other content types go to ApiContentTypeChecker.
    /// </summary>
    public static bool IsContentUnsupported(string restContentType, string method)
    {
        if (string.IsNullOrEmpty(restContentType) || method == EnumProcessor.GetDescription(RestMethod.Get))
        {
            return false;
        }

        return !ApiContentTypeChecker.IsSupportedContentType(restContentType);
    }
    
    public static string BuildUrlParam(string urlParamName)
    {
        return $"{prefix}{urlParamName}{postfix}";
    }

    /// <summary>
    /// Both AreAllText and AreAllFiles return true for an empty list.
    /// </summary>
    public static bool AreAllText(List<string> filePaths)
    {
        return filePaths.All(p => !IsFilePath(p));
    }

    public static bool AreAllFiles(List<string> filePaths)
    {
        return filePaths.All(IsFilePath);
    }

    /// <summary>
    /// A value wrapped in double quotes loses all its quotes first; it is then a file path when
    /// FilePath reports it rooted and it holds no invalid path character.
    /// </summary>
    public static bool IsFilePath(this string path)
    {
        if (path.StartsWith("\"") && path.EndsWith("\""))
        {
            path = path.Replace("\"", "");
        }

        if (FilePath.IsPathRooted(path) && !FilePath.GetInvalidPathChars().Intersect(path.ToCharArray()).Any())
        {
            return true;
        }

        return false;
    }
}
