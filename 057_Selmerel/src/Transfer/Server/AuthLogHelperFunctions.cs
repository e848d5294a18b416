/*
 * Helpers for logging authentication calls. They mask token values in a JSON response, turn
 * HttpClient headers into RestSharp header parameters, resolve a host's IP address and extract
 * error fields from a JSON response body. Masking parses the body with System.Text.Json, replaces
 * the values of keys containing "_token", reserializes the result and beautifies it. Error
 * extraction uses Newtonsoft.Json instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Selmerel.Core;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using RestSharp;
using Parameter = RestSharp.Parameter;

namespace Selmerel.Transfer.Server;

public class AuthLogHelperFunctions : DisposableBase 
{
    public string? MaskSensitiveDataIfAny(string? responseContent)
    {
        if (string.IsNullOrEmpty(responseContent)) return null;

        // The body must be a JSON object, and any other JSON value or invalid JSON throws. The
        // literal null deserializes to null, and in that case the original text is beautified
        // without masking.
        var response = JsonSerializer.Deserialize<Dictionary<string, dynamic>>(responseContent);

        return response is not null 
            ? MaskData(response, responseContent) 
            : responseContent.BeautifyJson();
    }

    private string? MaskData(Dictionary<string, dynamic?> response, string? responseContent)
    {
        MaskValue(response);
        responseContent = JsonSerializer.Serialize(response);

        return responseContent.BeautifyJson();
    }

    private void MaskValue(Dictionary<string, dynamic?> response)
    {
        foreach (var item in response)
        {
            // Matching is a case-sensitive substring test, so access_token and refresh_token are
            // masked while a key named token is not.
            if (item.Key.Contains("_token"))
            {
                response[item.Key] = MaskToken(item.Value?.ToString());
            }
        }
    }

    private string? MaskToken(string value)
    {
        if (string.IsNullOrEmpty(value)) return null;

        return MaskValue(value);
    }

    private string MaskValue(string value)
    {
        // Values of six characters or fewer are logged unchanged.
        if (value.Length <= 6) return value;

        return MaskValueWithAsterik(value);
    }

    /// <summary>
    /// Keeps the first and last five characters, so abcdefghijklmnop becomes
    /// abcde************lmnop.
    /// </summary>
    private string MaskValueWithAsterik(string value) =>
        $"{value.Substring(0, 5)}************{value.Substring(value.Length - 5, 5)}";

    public List<Parameter> SerializeHttpHeaders(HttpHeaders headers, HttpHeaders contentHeaders)
    {
        var restSharpParams = new List<Parameter>();
        HttpToRestSharpHeader(headers, restSharpParams);
        // Request headers come first and content headers follow, all in one list.
        HttpToRestSharpHeader(contentHeaders, restSharpParams);
        
        return restSharpParams;
    }

    private void HttpToRestSharpHeader(HttpHeaders headers, List<Parameter> restSharpParams)
    {
        headers.ForEach(header =>
        {
            restSharpParams.Add(new HeaderParameter(header.Key, GetValues(header.Value)));
        });
    }

    private string GetValues(IEnumerable<string> headerValue)
    {
        var stringBuilder = new StringBuilder();
        // Multiple values are joined with no separator, so the values a and b give ab.
        headerValue.ForEach(val => { stringBuilder.Append(val); });
        return stringBuilder.ToString();
    }

    public string? FetchRemoteIp(Uri? request)
    {
        try
        {
            // A null Uri or a failed lookup is caught and returns null.
            return Dns.GetHostAddresses(request.Host)[0].ToString();
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public string? GetErrorInfo(HttpResponseMessage httpResponse)
    {
        var errors = GetResponseErrors(httpResponse);
        var errorValues = GetErrorValues(errors);

        return errorValues;
    }

    private string? GetErrorValues(IEnumerable<KeyValuePair<string, JToken>> errors)
    {
        if (errors == null) return null;

        // Each matching value is rendered with JToken.ToString and the results are joined by
        // newlines. For example, {"error":"invalid_grant","error_description":"bad"} gives
        // invalid_grant and bad on two lines. A body with no error keys gives an empty string.
        var responses = errors.Select(error => error.Value.ToString()).ToList();
        return string.Join(Environment.NewLine, responses);
    }

    private IEnumerable<KeyValuePair<string, JToken>> GetResponseErrors(HttpResponseMessage httpResponse)
    {
        // .Result blocks the calling thread until the body has been read.
        var contents = httpResponse.Content.ReadAsStringAsync().Result;
        var token = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JToken>>(contents);
        // A key matches if it contains "error" anywhere. A body of JSON null gives null here, and
        // GetErrorInfo returns that null.
        return token?.Where(item => item.Key.Contains("error"));
    }
}
