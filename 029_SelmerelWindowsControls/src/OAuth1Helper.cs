using System;
using System.Security.Cryptography;
using System.Text;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Builds the OAuth 1.0a request-token URL: the oauth_* parameters signed with HMAC-SHA1 for a GET request.
    /// </summary>
    public static class OAuth1Helper
    {
        public static string GetUrl(string url, string consumerKey, string consumerSecret, string callbackUrl)
        {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                ["oauth_callback"] = callbackUrl ?? "oob",
                ["oauth_consumer_key"] = consumerKey ?? string.Empty,
                ["oauth_nonce"] = Guid.NewGuid().ToString("N"),
                ["oauth_signature_method"] = "HMAC-SHA1",
                ["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                ["oauth_version"] = "1.0"
            };
            var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            var baseString = "GET&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(query);
            using var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Uri.EscapeDataString(consumerSecret ?? string.Empty) + "&"));
            var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            return url + "?" + query + "&oauth_signature=" + Uri.EscapeDataString(signature);
        }
    }
}
