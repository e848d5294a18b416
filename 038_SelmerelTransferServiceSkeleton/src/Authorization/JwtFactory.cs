/*
 * Builds the claims identity for a user and turns identities into signed, serialized JWT strings.
 * GenerateClaimsIdentity supplies the name identifier, email, rol, id and Tenant claims that the
 * two-argument GenerateEncodedToken later reads back. Both GenerateEncodedToken overloads gather a
 * claim array, pass it to the inherited GetJwtSecurityToken and serialize the result with
 * JwtSecurityTokenHandler. The first overload uses its own claim list and the configured
 * expiration. The second uses the base class claims for a numeric id and an expiry chosen by the
 * caller.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Localization;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using System.Security.Claims;
using System.Security.Principal;

namespace Selmerel.TransferServiceSkeleton.Authorization;

public class JwtFactory : JwtFactoryBase
{
    public JwtFactory(IOptions<JwtIssuerOptions> jwtOptions) : base(jwtOptions)
    {
    }

    public override async Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity)
    {
        var claims = await GenerateClaims(userName, identity);

        var jwt = GetJwtSecurityToken(claims, _jwtOptions.Expiration);

        return new JwtSecurityTokenHandler().WriteToken(jwt);
    }

    private async Task<Claim[]> GenerateClaims(string userName, ClaimsIdentity identity)
    {
        // Single throws unless the identity holds exactly one name identifier claim, and the next
        // line needs exactly one email claim in the same way.
        var nameIdentifierClaim = new Claim(ClaimTypes.NameIdentifier, identity.Claims.Single(c => c.Type == ClaimTypes.NameIdentifier).Value);
        var emailClaim = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress", identity.Claims.Single(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress").Value);
        var userNameClaim =  new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", userName);
        var subClaim = new Claim("sub", userName);
        // The token id comes from the awaited generator in the configured options.
        var jtiClaim = new Claim("jti", await _jwtOptions.JtiGenerator());
        // The issue time is written as Unix epoch seconds with an integer64 value type, the usual
        // form for the iat claim.
        var iatClaim = new Claim("iat", ToUnixEpochDate(_jwtOptions.IssuedAt).ToString(), "http://www.w3.org/2001/XMLSchema#integer64");


        // FindFirst returns null for an absent claim; identities built by GenerateClaimsIdentity
        // carry rol, id and Tenant.
        return [
            nameIdentifierClaim,
            emailClaim,
            userNameClaim,
            subClaim,
            jtiClaim,
            iatClaim,
            identity.FindFirst("rol"),
            identity.FindFirst("id"),
            identity.FindFirst("Tenant")
        ];
    }

    public override ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email)
    {
        // Callers that give no tenant get the tenant "default".
        return GenerateClaimsIdentity(userName, id, email, "default");
    }

    public override ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email, string tenant)
    {
        var claims = new Claim[]
        {
            new(ClaimTypes.NameIdentifier, id),
            new(ClaimTypes.Name, userName),
            new("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress", email),
            new("id", id),
            new("rol", "api_access")
        };

        claims = claims.Append(new Claim("Tenant", tenant)).ToArray();

        // The GenericIdentity takes its authentication type from a localized string, and the claim
        // array is added to it.
        return new ClaimsIdentity(new GenericIdentity(userName, Localizable.Strings.Token), claims);
    }

    public override async Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity, long id, DateTime expires)
    {
        var claims = await base.GenerateClaims(userName, identity, id);

        var jwt = GetJwtSecurityToken(claims, expires);

        return new JwtSecurityTokenHandler().WriteToken(jwt);
    }
}
