/*
 * Builds AuthModel login responses around a JWT from the supplied factory. One overload uses the
 * configured token lifetime and a caller-supplied super-user check. The other makes the token
 * expire at the last millisecond of the expiration date and checks super-user status against the
 * tenant host. Both read the user id from the identity's nameidentifier claim and copy profile
 * fields from the user.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer; 
using Selmerel.Transfer;

namespace Selmerel.ApiFramework.Services;

public class Tokens
{
    public static async Task<AuthModel> GenerateJwt(ClaimsIdentity identity,
        IJwtFactory jwtFactory, string userName, JwtIssuerOptions jwtOptions, User user,
        Func<User, bool> IsSuperUser)
    {
        // Single throws unless exactly one nameidentifier claim exists, and Convert.ToInt64 throws
        // if its value is not numeric. Name gets a trailing space when the last name is null.
        var response = new AuthModel
        {
            UserId = Convert.ToInt64((identity.Claims.Single(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")).Value),
            AuthToken = await jwtFactory.GenerateEncodedToken(userName, identity),
            Expires_In_Secs = jwtOptions.ValidFor.TotalSeconds,
            Email = user.EmailAddress,
            Name = user.FirstName + " " + (user.LastName ?? string.Empty),
            Platform = user.Platform,
            UserName = user.UserName,
            Roles = user.GetRoles() != null ? string.Join(",",user.GetRoles()) : null,
            IsSuperUser = IsSuperUser(user),
            UserAuthenticationProvider = user.UserAuthenticationProvider,
        };
        return response;
    }

    public static DateTime EndOfDay(DateTime date)
    {
        // Keeps the date and sets the time to 23:59:59.999, so any time on a given day maps to
        // that day's last millisecond.
        return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
    }

    public static async Task<AuthModel> GenerateJwt(IServerComponentHost host, ClaimsIdentity identity,
        IJwtFactory jwtFactory, string userName, long id, DateTime expiration, User user)
    {
        var endOfDay = EndOfDay(expiration);
        // The subtraction ignores DateTimeKind, so the end of day is treated as UTC. At 12:00 UTC
        // on the same date the result is about 43,200 seconds, and a past date gives a negative
        // value.
        var differenceInSeconds = endOfDay - DateTime.UtcNow;
        var accessToken = await jwtFactory.GenerateEncodedToken(userName, identity, id, endOfDay);

        var newAuthModel = GetNewAuthModel(identity, user, accessToken, differenceInSeconds.TotalSeconds);
        newAuthModel.IsSuperUser = user?.IsSuperUser(host) ?? false;

        return newAuthModel;
    }

    /// <summary>
    /// Unlike the first overload, this leaves Platform and IsSuperUser unset; the caller fills in
    /// IsSuperUser.
    /// </summary>
    private static AuthModel GetNewAuthModel(ClaimsIdentity identity, User user, string authToken,
        double expiresInSecs)
    {
        var response = new AuthModel
        {
            UserId = Convert.ToInt64((identity.Claims.Single(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")).Value),
            AuthToken = authToken,
            Expires_In_Secs = expiresInSecs,
            Email = user.EmailAddress,
            Name = user.FirstName + " " + (user.LastName ?? string.Empty),
            UserName = user.UserName,
            Roles = user.GetRoles() != null ? string.Join(",",user.GetRoles()) : null,
            UserAuthenticationProvider = user.UserAuthenticationProvider,
        };
        return response;
    }
}
