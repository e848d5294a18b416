/*
 * Pulls the request body out of a cURL command and stores it on the CurlRequest in the form its
 * content type needs. The command is split on the body flag, and the quoted parts are unwrapped
 * and joined. JSON, multipart and URL-encoded bodies then become request metadata; others are kept
 * as a GraphQL query or raw content. The content type is read once into a field shared by the
 * separator, the support check and the switch.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.QueryEditor.Api_Browser;

internal class CurlBodyParser : ICurlParser
{
    /// <summary>
    /// Copied from the request at the start of SetBody; later steps change the request's
    /// ContentType but not this field.
    /// </summary>
    private string _contentType;

    public void Extract(CurlRequest curlRequest, string curlCommand)
    {
        if (curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
        {
            return;
        }

        // With no identifier set, the command is split on any known body flag; otherwise only on
        // the request's own identifier.
        string[] body = RetrieveParts(curlCommand, curlRequest);

        if (!BodyHasValidParts(body)) return;

        SetBody(body, curlRequest);
    }

    private bool BodyHasValidParts(string[] body)
    {
        // The first part is the text before the flag, so a body needs at least two parts.
        return body.Length > 1;
    }

    private string[] RetrieveParts(string curlCommand, CurlRequest curlRequest)
    {
        if (curlRequest.Identifier is null)
        {
            return CreatePartsFromRegex(curlCommand);
        }

        return SplitAndTrimByIdentifier(curlCommand, curlRequest.Identifier);
    }

    private string[] SplitAndTrimByIdentifier(string curlCommand, string identifier)
    {
        // The lookahead stops a flag from matching inside a longer word. With identifier -d, curl
        // url -d '{"a":1}' splits into curl url and '{"a":1}', while the -d inside --data is
        // ignored because a letter follows it.
        return Regex.Split(curlCommand, $"{Regex.Escape(identifier)}(?=[\\s'\"])")
          .Where(part => !string.IsNullOrEmpty(part))
          .Select(part => part.Trim()).ToArray();
    }

    private string[] CreatePartsFromRegex(string curlCommand)
    {
        string bodyTypeIdentifierRegex = string.Join("|", RestConstants.BodyTypeIdentifiers);
        var SeparatorBuilder = new StringBuilder(bodyTypeIdentifierRegex);
        bodyTypeIdentifierRegex = SeparatorBuilder.Append("\\s").ToString();

        return Regex.Split(curlCommand, bodyTypeIdentifierRegex).Where(part => !string.IsNullOrEmpty(part)).Select(part => part.Trim()).ToArray();
    }

    private void SetBody(string[] bodyParts, CurlRequest curlRequest)
    {
        _contentType = curlRequest.ContentType;

        curlRequest.Body = ExtractBody(bodyParts).ToString();

        // JSON, multipart and URL-encoded bodies go to the meta builder; any other type is stored
        // as GraphQL or raw text.
        if (!HasMetaBuilderSupport())
        {
            SetContent(curlRequest);
            return;
        }

        BuildBody(curlRequest);
    }

    private StringBuilder ExtractBody(string[] parts)
    {
        StringBuilder body = new();

        string separator = GetSeparator();

        foreach (string part in parts)
        {
            // Unquoted parts are skipped, and each kept part is followed by the separator. For the
            // URL-encoded parts 'a=1' and 'b=2', the body becomes a=1&b=2&.
            if (IsQuoted(part))
            {
                body.Append($"{GetBody(part)}{separator}");
            }
        }

        return body;
    }

    /// <summary>
    /// Form types join parts with &amp;; all others use a space.
    /// </summary>
    private string GetSeparator() =>
        ApiContentTypeChecker.IsUrlEncodedType(_contentType) || ApiContentTypeChecker.IsMultipartContentType(_contentType)
            ? "&"
            : " ";

    private bool HasMetaBuilderSupport()
    {
        return ApiContentTypeChecker.IsJsonContentType(_contentType) ||
               ApiContentTypeChecker.IsMultipartContentType(_contentType) ||
               ApiContentTypeChecker.IsUrlEncodedType(_contentType);
    }

    private void SetContent(CurlRequest curlRequest)
    {
        switch (_contentType)
        {
            case "application/graphql":
                SetGraphQLBody(curlRequest);
                break;
            case "multipart/form-data":
                break;
            default:
                SetRawBody(curlRequest);
                break;
        }
    }

    private void SetGraphQLBody(CurlRequest curlRequest)
    {
        curlRequest.GraphQLQuery = curlRequest.Body;
        // ContentType is replaced with a marker only after the query is copied.
        curlRequest.ContentType = "GraphQL";
    }

    private void SetRawBody(CurlRequest curlRequest)
    {
        curlRequest.InputRawContent = curlRequest.Body;
        // The original type is saved before ContentType is overwritten with Raw; swapping these
        // lines would lose it.
        curlRequest.InputRawContentType = curlRequest.ContentType;
        curlRequest.ContentType = "Raw";
    }

    private string GetBody(string body)
    {
        var currentBody = GetQuotedBody(body);
       
        return !IsQuoted(body) ? GetBodyIfEmpty(currentBody) : RemoveOuterQuotes(body);
    }

    private string GetBodyIfEmpty(string body)
    {
        return body == string.Empty ? ExtractBodyUsingRegex(body) : body;
    }

    private bool IsQuoted(string str)
    {
        return (str.StartsWith("\"") && str.EndsWith("\"")) || (str.StartsWith("'") && str.EndsWith("'"));
    }

    private string RemoveOuterQuotes(string str)
    {
        // When the part holds several quoted strings, only the first is kept, so 'a' -H 'b' yields
        // a.
        str = SeparateBody(str);
        int queryLength = str.Length - 2;
        // Drops the first and last characters, which are the matching quotes.
        return str.Substring(1, queryLength);
    }

    private string GetQuotedBody(string body)
    {
        if (string.IsNullOrWhiteSpace(body))
        {
            return string.Empty;
        }

        body = SeparateBody(body);
        int start = body.IndexOfAny(new[] { '\'', '"' });

        if (start < 0) return string.Empty;

        char quoteChar = body[start];
        // The closing quote is the last occurrence of the opening character, so x 'abc' y gives
        // 'abc' with its quotes.
        int end = body.LastIndexOf(quoteChar);

        if (!IsValidIndex(start, end)) return string.Empty;

        return GetSubstringWithQuotes(body, start, end);
    }

    private bool IsValidIndex(int start, int end) => end >= 0 && end > start;

    private string GetSubstringWithQuotes(string body, int start, int end) => body.Substring(start, end - start + 1);

    private string SeparateBody(string body)
    {
        // Double-quoted strings may contain backslash escapes; single-quoted ones run to the next
        // single quote. Fewer than two matches leave the input as it is.
        string regexPattern = "\"(?:\\\\.|[^\"\\\\])*\"|'[^']*'";
        var matchCollection = Regex.Matches(body, regexPattern);
        if (matchCollection.Count <= 1)
        {
            return body;
        }
        
        return matchCollection[0].Value;
    }

    private string ExtractBodyUsingRegex(string body)
    {
        // Regex pattern to match the text wrapped in either single or double quotes
        // Handles multiline quoted sections
        Regex regex = new Regex("(['\"])([^'\"]*?(\\r\\n|\\n|\\r)(.*(\\r\\n|\\n|\\r))+?[^'\"]*?)\\1");

        // Matching the regex against the body
        Match match = regex.Match(body);

        if (!match.Success)
        {
            return body;
        }
        
        // The first group is group 0, the whole match including its quotes.
        return match.Groups.Values.First().Value;
    }

    private void BuildBody(CurlRequest curlRequest)
    {
        // The content-type string is mapped to a RestFormatType by EnumProcessor; the builder may
        // switch the request to URL-encoded when JSON reading fails.
        MetaObject metaObject = ApiBrowserCurlBodyMetaBuilder.Build(EnumProcessor.GetValueFromDescription<RestFormatType>(curlRequest.ContentType), curlRequest);

        curlRequest.RequestMeta = metaObject;
    }
}
