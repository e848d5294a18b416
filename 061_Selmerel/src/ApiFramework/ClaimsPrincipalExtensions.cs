using System.Linq;
using System.Security.Claims;

namespace Selmerel.ApiFramework
{
    public static class ClaimsPrincipalExtensions
    {
        /// <summary>
        /// Attempts to find the first claim in <paramref name="principal"/>'s identity that has
        /// a type of Email.  If no claim is found, attempts to find the first claim that has
        /// a type of Name.
        /// Note: This method does not throw an exception for a null or invalid value, it
        /// simply returns null.
        /// </summary>
        /// <param name="principal">The claimsprincipal that holds the claim</param>
        /// <returns>First claim in <paramref name="principal"/>'s identity that has a type of Email.
        /// If no claim is found, returns the first claim that has a type of Name.  Returns null
        /// if null or no claim is found at all.</returns>
        public static Claim TryGetEmailClaimFirst(this ClaimsPrincipal principal)
        {
            if (!(principal?.Identity is ClaimsIdentity identity))
            {
                return null;
            }

            // Tries four sources in order: the standard email claim, then "emails", then the
            // standard name claim, then "preferred_username". The custom types are searched across
            // all of the principal's claims, not only this identity.
            return identity.FindFirst(ClaimTypes.Email)
                ?? principal.Claims.FirstOrDefault(c => c.Type == "emails")
                ?? identity.FindFirst(ClaimTypes.Name)
                ?? principal.Claims.FirstOrDefault(c => c.Type == "preferred_username");
        }

        /// <summary>
        /// Attempts to find the first claim in <paramref name="principal"/>'s identity that has
        /// a type of Name.  If no claim is found, attempts to find the first claim that has
        /// a type of Email.
        /// Note: This method does not throw an exception for a null or invalid value, it
        /// simply returns null.
        /// </summary>
        /// <param name="principal">The claimsprincipal that holds the claim</param>
        /// <returns>First claim in <paramref name="principal"/>'s identity that has a type of Name.
        /// If no claim is found, returns the first claim that has a type of Email.  Returns null
        /// if null or no claim is found at all.</returns>
        public static Claim TryGetNameClaimFirst(this ClaimsPrincipal principal)
        {
            if (!(principal?.Identity is ClaimsIdentity identity))
            {
                return null;
            }

            // Same sources as TryGetEmailClaimFirst but with name first: standard name,
            // "preferred_username", standard email, "emails". The custom types are searched across
            // all of the principal's claims.
            return identity.FindFirst(ClaimTypes.Name)
                ?? principal.Claims.FirstOrDefault(c => c.Type == "preferred_username")
                ?? identity.FindFirst(ClaimTypes.Email)
                ?? principal.Claims.FirstOrDefault(c => c.Type == "emails");
        }
    }
}
