using static Selmerel.Localization.Localizable;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Jwt Factory class
    /// </summary>
    /// <seealso cref="JwtFactoryBase" />
    public class JwtFactory : JwtFactoryBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JwtFactory"/> class.
        /// </summary>
        /// <param name="jwtOptions">The jwt options.</param>
        public JwtFactory(IOptions<JwtIssuerOptions> jwtOptions) : base(jwtOptions)
        {
        }

        /// <summary>
        /// Generates the encoded token.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="identity">The identity.</param>
        /// <returns></returns>
        public override async Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity)
        {
            // Single throws if the identity has no NameIdentifier claim or has more than one; the
            // same applies to Email below.
            var claim1 = new Claim(ClaimTypes.NameIdentifier, identity.Claims
                .Single(c => c.Type == ClaimTypes.NameIdentifier).Value);

            var claim2 = new Claim(ClaimTypes.Email, identity.Claims
                .Single(c => c.Type == ClaimTypes.Email).Value);


            var claim3 = new Claim(ClaimTypes.Name, userName);

            // The subject is the user name, not the id, so "sub" and Name hold the same value.
            var claim4 = new Claim("sub", userName);

            // FindFirst returns null when "rol" or "id" is missing, so this array can contain null
            // entries.
            var claims = new Claim[]
            {
                claim1,
                claim2,
                claim3,
                claim4,
                new Claim(JwtRegisteredClaimNames.Jti, await _jwtOptions.JtiGenerator()),
                new Claim(JwtRegisteredClaimNames.Iat, ToUnixEpochDate(_jwtOptions.IssuedAt).ToString(),
                    ClaimValueTypes.Integer64),
                identity.FindFirst("rol"),
                identity.FindFirst("id")
            };

            // Create the JWT security token and encode it.
            JwtSecurityToken jwt = GetJwtSecurityToken(claims, _jwtOptions.Expiration);

            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        /// <summary>
        /// Generates the claims identity.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="email">The email.</param>
        /// <returns></returns>
        public override ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email)
        {
            // The "default" tenant is passed on, and the four-argument overload puts it into the
            // "Tenant" claim.
            return GenerateClaimsIdentity(userName, id, email, "default"); // Assuming "default" if tenant is not provided
        }

        /// <summary>
        /// Generates the claims identity.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="email">The email.</param>
        /// <param name="tenant">The tenant.</param>
        /// <returns></returns>
        public override ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email, string tenant)
        {
            // A single "Tenant" claim is added here, as GenerateClaims requires exactly one.
            return new ClaimsIdentity(new GenericIdentity(userName, Strings.Token), new[]
            {
                new Claim(ClaimTypes.NameIdentifier, id),
                new Claim(ClaimTypes.Name, userName),
                new Claim(ClaimTypes.Email, email),
                new Claim("id", id),
                new Claim("rol", "api_access"),
                new Claim("Tenant", tenant),
            });
        }


        /// <summary>
        /// Generates the encoded token.
        /// </summary>
        /// <param name="userName">Name of the user</param>
        /// <param name="identity">Identity information</param>
        /// <param name="id">Id of Access Token</param>
        /// <param name="expires">The expires.</param>
        /// <returns></returns>
        public override async Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity,
            long id, DateTime expires)
        {

            // This overload takes its claim set from GenerateClaims and its expiry from the
            // caller, not from ValidFor.
            Claim[] claims = await GenerateClaims(userName, identity, id);
            JwtSecurityToken jwt = GetJwtSecurityToken(claims, expires);

            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }
    }
}
