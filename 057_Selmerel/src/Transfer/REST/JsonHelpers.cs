/*
 * Validates JSON text and turns token endpoint responses into Token objects. ValidateJson parses
 * only text wrapped in braces or brackets and returns the parser message on failure. ParseToken
 * reads text starting with a brace as JSON and text containing an ampersand as a query string.
 * Both fill access token, refresh token, state and an expiry counted in seconds from the local
 * clock.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Rest;

public class JsonHelpers
{
    public static (bool IsValid, string ExceptionMessage) ValidateJson(string strInput)
    {
        bool validationResult = false;
        string validationMessage = string.Empty;
        // Trims first so surrounding whitespace does not fail the bracket check. Unbracketed text,
        // such as a bare number, gets the empty-input message without being parsed.
        strInput = strInput.Trim();
        if (strInput.StartsWith("{") && strInput.EndsWith("}") || strInput.StartsWith("[") && strInput.EndsWith("]"))
        {
            try
            {
                // The parsed token is discarded; only whether Parse throws matters.
                JToken jToken = JToken.Parse(strInput);
                validationResult = true;
            }
            catch (JsonReaderException ex)
            {
                validationMessage = ex.Message;
            }
            catch (Exception ex)
            {
                validationMessage = ex.Message;
            }
        }
        else
        {
            validationMessage = Localizable.Messages.InputTextIsEmpty.Text;
        }

        return (validationResult, validationMessage);
    }

    public static Selmerel.Core.RestApi.Token ParseToken(string response)
    {
        var token = new Selmerel.Core.RestApi.Token();

        // Any other response, including a single key=value pair without '&', leaves the token at
        // its defaults.
        if (response.StartsWith("{"))
            ParseTokenJson(response, token);
        else if (response.Contains("&"))
            ParseTokenQueryString(response, token);

        return token;
    }

    private static void ParseTokenQueryString(string response, Selmerel.Core.RestApi.Token token)
    {
        var parsed = response.Split('&');
        foreach (var i in parsed)
        {
            // Splits at the first '=', so a=b=c gives key a and value b=c. Values are stored as
            // they are, without URL decoding, and pairs without '=' are ignored.
            var key = i.IndexOf('=');
            if (key != -1)
            {
                var keyV = i.Substring(0, key);
                var valueV = i.Substring(key + 1);


                switch (keyV)
                {
                    case "access_token":
                        token.AccessToken.Value = valueV;
                        break;

                    case "refresh_token":
                        token.RefreshToken.Value = valueV;
                        break;

                    case "state":
                        token.State = valueV;
                        break;

                    case "expires":
                    case "expires_in":
                        // Counts from now in local time: expires_in=3600 at 10:00 sets 11:00. An
                        // unparsable value leaves ExpiresIn unchanged.
                        if (double.TryParse(valueV, out double expiresInVal))
                        {
                            token.ExpiresIn = DateTime.Now.AddSeconds(expiresInVal);
                        }

                        break;
                }
            }
        }
    }

    private static void ParseTokenJson(string response, Selmerel.Core.RestApi.Token token)
    {
        var parsed = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
        if (parsed.ContainsKey("access_token"))
        {
            token.AccessToken.Value = parsed["access_token"]?.ToString();
        }

        if (parsed.ContainsKey("refresh_token"))
        {
            token.RefreshToken.Value = parsed["refresh_token"]?.ToString();
        }

        if (parsed.ContainsKey("state"))
        {
            token.State = parsed["state"]?.ToString();
        }

        // When expires_in is present it replaces the expires value, even if it fails to parse,
        // since TryParse then yields 0. A zero or negative result sets no expiry.
        double expiresInVal = 0;
        if (parsed.ContainsKey("expires"))
        {
            double.TryParse(parsed["expires"]?.ToString(), out expiresInVal);
        }

        if (parsed.ContainsKey("expires_in"))
        {
            double.TryParse(parsed["expires_in"]?.ToString(), out expiresInVal);
        }

        if (expiresInVal > 0)
        {
            token.ExpiresIn = DateTime.Now.AddSeconds(expiresInVal);
        }
    }
}
