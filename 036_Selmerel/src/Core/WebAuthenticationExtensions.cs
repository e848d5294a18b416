using System;
using Selmerel.DataContracts;

namespace Selmerel.Core;

public static class WebAuthenticationExtensions
{
    /// <summary>
    /// Reports false when either token is missing. A token whose expiry cannot be read, signalled
    /// by MinValue, counts as expiring so that a refresh is forced.
    /// </summary>
    public static bool IsAccessTokenExpiring(this WebAuthentication webAuth, int bufferMinutes = 20)
    {
        if (webAuth == null || string.IsNullOrWhiteSpace(webAuth.RefreshToken) || string.IsNullOrWhiteSpace(webAuth.AccessToken))
        {
            return false;
        }

        var expiryTime = OAuth2HelperMethods.GetTokenExpiryDateTimeInUTC(webAuth.AccessToken);
        if (expiryTime == DateTime.MinValue && !string.IsNullOrWhiteSpace(webAuth.RefreshToken))
        {
            return true;
        }

        // We refresh the token 'bufferMinutes' before it expires to be safe. (e.g. refresh when there are 5 minutes left)
        return DateTime.UtcNow >= expiryTime.AddMinutes(-bufferMinutes);
    }
}
