using System.Net.Http;
using System.Text;
using System.Text.Json;
using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Helpers shared by the OAuth2 authenticators: posting a token request, reading the token reply
/// and the claims of a JWT token, and turning a token into a WebAuthentication.
/// </summary>
public static class OAuth2HelperMethods
{
    private static readonly HttpClient Client = new HttpClient();

    /// <summary>
    /// Posts the form-encoded query to the token endpoint and returns the reply body; a reply
    /// that is not successful throws with the body as message.
    /// </summary>
    public static async Task<string> PostRequestForTokenAsync(string uri, string query)
    {
        using var content = new StringContent(query, Encoding.UTF8, "application/x-www-form-urlencoded");
        using var response = await Client.PostAsync(uri, content);
        var body = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException(body, null, response.StatusCode);

        return body;
    }

    public static AzureToken ParseAzureToken(string json)
    {
        return JsonSerializer.Deserialize<AzureToken>(json);
    }

    /// <summary>
    /// The OAuth2 authentication for the token, expiring when the token does; null for no token.
    /// </summary>
    public static WebAuthentication BuildAzureAuthResponse(AzureToken token)
    {
        if (token == null)
            return null;

        return new WebAuthentication
        {
            AuthenticationMethod = AuthenticationMethod.OauthV2,
            AccessToken = token.AccessToken,
            RefreshToken = token.RefreshToken,
            TokenExpiryDateTime = GetTokenExpiryDateTimeInUTC(token.AccessToken)
        };
    }

    /// <summary>
    /// The expiry ("exp" claim) of a JWT token in UTC; DateTime.MinValue, i.e. already expired,
    /// when the token carries none.
    /// </summary>
    public static DateTime GetTokenExpiryDateTimeInUTC(string accessToken)
    {
        var claims = ReadClaims(accessToken);
        if (claims is { } root && root.TryGetProperty("exp", out var exp) && exp.TryGetInt64(out var seconds))
            return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;

        return DateTime.MinValue;
    }

    /// <summary>
    /// The user's e-mail address from the claims of a JWT token: "email", the first of "emails",
    /// "preferred_username" or "upn", whichever comes first; null when there is none.
    /// </summary>
    public static string GetEmailFromAzureToken(string accessToken)
    {
        if (ReadClaims(accessToken) is not { } root)
            return null;

        if (root.TryGetProperty("email", out var email) && email.ValueKind == JsonValueKind.String)
            return email.GetString();

        if (root.TryGetProperty("emails", out var emails) && emails.ValueKind == JsonValueKind.Array && emails.GetArrayLength() > 0)
            return emails[0].GetString();

        foreach (var name in new[] { "preferred_username", "upn" })
        {
            if (root.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String)
                return value.GetString();
        }

        return null;
    }

    /// <summary>
    /// The payload (second part) of a JWT token; null when the text is not a JWT token.
    /// </summary>
    private static JsonElement? ReadClaims(string token)
    {
        var parts = token?.Split('.');
        if (parts == null || parts.Length < 2)
            return null;

        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var document = JsonDocument.Parse(Convert.FromBase64String(payload));
            return document.RootElement.Clone();
        }
        catch (Exception e) when (e is FormatException or JsonException)
        {
            return null;
        }
    }
}
