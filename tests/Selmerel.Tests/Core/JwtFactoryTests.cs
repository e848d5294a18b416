using System.IdentityModel.Tokens.Jwt;
using System.Text;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.ApiFramework.Services;

namespace Selmerel.Tests.Core;

[TestClass]
public class JwtFactoryTests
{
    /// <summary>
    /// An access token (the overload with the token's id and expiry, as api/auth's access tokens are issued) is
    /// made for the identity the factory itself builds, and carries the default tenant.
    /// </summary>
    [TestMethod]
    public async Task AnAccessTokenIsIssuedForAnIdentityTheFactoryBuilt()
    {
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(new string('k', 64)));
        var factory = new JwtFactory(Options.Create(new JwtIssuerOptions
        {
            Issuer = "selmerel",
            Audience = "selmerel",
            SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
        }));
        var identity = factory.GenerateClaimsIdentity("ann", "7", "ann@example.com");

        var token = await factory.GenerateEncodedToken("ann", identity, 42, DateTime.UtcNow.AddDays(1));

        var jwt = new JwtSecurityTokenHandler().ReadJwtToken(token);
        Assert.AreEqual("default", jwt.Claims.Single(c => c.Type == "Tenant").Value);
        Assert.AreEqual("42", jwt.Claims.Single(c => c.Type == "AccessTokenId").Value);
    }
}
