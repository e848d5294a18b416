using System;
using System.Security.Cryptography;
using System.Text;

namespace Selmerel.QC.Infrastructure.TestCommon.Base.Core;

/// <summary>
/// a utility class used for implementing PKCE (Proof Key for Code Exchange).
/// </summary>
/// <remarks>
/// The utility generates the challenge using the SHA256 algorithm. This is a security
/// measure that also prevents the intercepting of authorization codes to access
/// tokens by malicious agents.
/// </remarks>
/// <seealso href="https://www.oauth.com/oauth2-servers/pkce/">PKCE</seealso>
public class PkceUtility
{
    /// <summary>
    /// Generates a code verifier by generating a cyptographically random 256-bit octet string.
    /// This is later encoded as a URL-safe Base64 string.
    /// </summary>
    public static string GenerateCodeVerifier()
    {
        var bytes = new byte[32];
        using var rng = new RNGCryptoServiceProvider();
        rng.GetBytes(bytes);
        return Base64UrlEncode(bytes);
    }

    /// <summary>
    /// Generates a code challenge using SHA256 to hash the input then <see cref="Base64UrlEncode"/>'ing it.
    /// </summary>
    /// <param name="codeVerifier">Input for hashing</param>
    /// <returns>Returns the hashed code challenge value.</returns>
    public static string GenerateCodeChallenge(string codeVerifier)
    {
        using var sha256 = SHA256.Create();
        return Base64UrlEncode(sha256.ComputeHash(Encoding.UTF8.GetBytes(codeVerifier)));
    }

    /// <summary>
    /// Encodes a string into a Base64 Url.
    /// </summary>
    /// <param name="input">Input to be encoded.</param>
    /// <returns>Base64 Url encoded input.</returns>
    private static string Base64UrlEncode(byte[] input)
    {
        return Convert.ToBase64String(input)
            .TrimEnd('=')
            .Replace('+', '-')
            .Replace('/', '_');
    }

    public static string CodeChallengeMethod = "S256";
}
