using static Selmerel.Localization.Localizable;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Jwt Factory base class.
    /// </summary>
    /// <seealso cref="IJwtFactory" />
    public abstract class JwtFactoryBase : IJwtFactory
    {
        /// <summary>
        /// The JWTOptions
        /// </summary>
        protected readonly JwtIssuerOptions _jwtOptions;

        /// <summary>
        /// Generates the encoded token.
        /// </summary>
        /// <param name="userName">Name of the user</param>
        /// <param name="identity">Identity information</param>
        /// <returns>The generated encoded token</returns>
        public abstract Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity);

        /// <summary>
        /// Generates the encoded token.
        /// </summary>
        /// <param name="userName">Name of the user</param>
        /// <param name="identity">Identity information</param>
        /// <param name="id">Id of Access Token</param>
        /// <param name="expires">Expire time of the Token</param>
        /// <returns>The generated encoded token</returns>
        public abstract Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity, long id,
            DateTime expires);

        /// <summary>
        /// The tenant overload is what GenerateClaimsIdentity without a tenant forwards to in
        /// JwtFactory.
        /// </summary>
        public abstract ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email, string tenant);
        
        public abstract ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email);
        /// <summary>
        /// Initializes a new instance of the <see cref="JwtFactoryBase"/> class.
        /// </summary>
        /// <param name="jwtOptions">The jwt options.</param>
        /// <exception cref="System.ArgumentNullException">jwtOptions cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">jwtOptions ValidFor.</exception>
        protected JwtFactoryBase(IOptions<JwtIssuerOptions> jwtOptions)
        {
            // IOptions.Value is read once here, so later configuration changes are not picked up
            // by this factory.
            _jwtOptions = jwtOptions.Value;
            ThrowIfInvalidOptions(_jwtOptions);
        }

        /// <summary>
        /// Returns date converted to seconds since Unix epoch (Jan 1, 1970, midnight UTC).
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns></returns>
        protected static long ToUnixEpochDate(DateTime date)
            => (long)Math.Round((date.ToUniversalTime() -
                                 new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero))
                .TotalSeconds);

        /// <summary>
        /// Throws if the invalid options.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <exception cref="System.ArgumentNullException">options</exception>
        /// <exception cref="System.ArgumentException">Must be a non-zero TimeSpan. - ValidFor</exception>
        /// <exception cref="System.ArgumentNullException">JtiGenerator</exception>
        private static void ThrowIfInvalidOptions(JwtIssuerOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));

            // Zero or negative lifetimes are rejected, because Expiration would then fall at or
            // before IssuedAt.
            if (options.ValidFor <= TimeSpan.Zero)
            {
                throw new ArgumentException(Messages.MustBeANonzeroTimeSpan.Text, nameof(JwtIssuerOptions.ValidFor));
            }

            // JtiGenerator is a get-only lambda in JwtIssuerOptions, so this check never fails
            // with that type.
            if (options.JtiGenerator == null)
            {
                throw new ArgumentNullException(nameof(JwtIssuerOptions.JtiGenerator));
            }
        }

        /// <summary>
        /// Gets the JWT security token.
        /// </summary>
        /// <param name="claims">The claims.</param>
        /// <param name="expires">The expires.</param>
        /// <returns></returns>
        protected JwtSecurityToken GetJwtSecurityToken(Claim[] claims, DateTime expires)
        {
            // NotBefore is read at this moment from DateTime.UtcNow, so a token is valid from the
            // moment it is created.
            return new JwtSecurityToken(
                _jwtOptions.Issuer,
                _jwtOptions.Audience,
                claims,
                _jwtOptions.NotBefore,
                expires,
                _jwtOptions.SigningCredentials);
        }

        /// <summary>
        /// Generates the claims.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        protected async Task<Claim[]> GenerateClaims(string userName, ClaimsIdentity identity, long id)
        {
            // Single throws unless the identity has exactly one Email claim.
            var claim1 = new Claim(ClaimTypes.Email, identity.Claims
                .Single(c => c.Type == ClaimTypes.Email).Value);

            var claim2 = new Claim(ClaimTypes.Name, userName);
            // A new GUID string is made on every call, so each token gets its own jti.
            var jti = await _jwtOptions.JtiGenerator();
                           
            Claim[] claims = new Claim[]
            {
                claim1,
                claim2,
                new Claim(JwtRegisteredClaimNames.Jti,jti),
                new Claim("AccessTokenId", id.ToString())
            }.Append(new Claim("Tenant",identity.Claims.Single(c => c.Type == "Tenant").Value)).ToArray();
            return claims;
        }

    }
}
