using System.IdentityModel.Tokens.Jwt;
using System.Text;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;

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

    /// <summary>
    /// Identity's user validator refuses a new user whose user name a stored user already has.
    /// </summary>
    [TestMethod]
    public async Task ANewUserCannotTakeTheNameOfAStoredUser()
    {
        var store = new OneUserStore(new User { Id = 7, UserName = "ann" });
        var manager = new UserManager<User>(store, null, null, null, null, new UpperInvariantLookupNormalizer(),
            new IdentityErrorDescriber(), null, NullLogger<UserManager<User>>.Instance);

        var result = await new UserValidator<User>().ValidateAsync(manager, new User { UserName = "ann" });

        Assert.IsTrue(result.Errors.Any(e => e.Code == "DuplicateUserName"));
    }

    private class OneUserStore(User stored) : AUserStoreBase
    {
        public override IQueryable<User> Users => new[] { stored }.AsQueryable();

        public override Task<User> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken) =>
            Task.FromResult(string.Equals(normalizedUserName, stored.UserName, StringComparison.OrdinalIgnoreCase) ? stored : null);

        public override Task<User> FindByIdAsync(string userId, CancellationToken cancellationToken) =>
            Task.FromResult(userId == stored.Id.ToString() ? stored : null);

        public override Task<User> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken) =>
            Task.FromResult<User>(null);

        public override Task<IdentityResult> CreateAsync(User user, CancellationToken cancellationToken) => throw new NotSupportedException();

        public override Task<IdentityResult> UpdateAsync(User user, CancellationToken cancellationToken) => throw new NotSupportedException();

        public override Task<IdentityResult> DeleteAsync(User user, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    private sealed class ListenerDifferentiator : Selmerel.ApiFramework.IApiServiceDifferentiator
    {
        public Selmerel.Transfer.ApiService GetServiceType() => Selmerel.Transfer.ApiService.Listener;
    }

    /// <summary>
    /// A listener's tenant requirement refuses a signed-in user whose token's Tenant claim names another tenant than
    /// the request's, and admits one whose claim names the request's tenant.
    /// </summary>
    [TestMethod]
    public async Task ATokenOfAnotherTenantIsRefusedByTheTenantRequirement()
    {
        var http = new Microsoft.AspNetCore.Http.DefaultHttpContext
        {
            User = new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity(
                new[] { new System.Security.Claims.Claim("Tenant", "other") }, "DefaultJWT"))
        };
        http.Items["TenantName"] = "default";
        var accessor = new Microsoft.AspNetCore.Http.HttpContextAccessor { HttpContext = http };
        var requirement = new Selmerel.ApiFramework.Authorization.TenantRequirement();
        var handler = new Selmerel.ApiFramework.Authorization.TenantRequirementHandler(accessor, new TenantService(accessor), new ListenerDifferentiator());

        await Assert.ThrowsExceptionAsync<SelmerelApiUnauthorizedException>(() =>
            handler.HandleAsync(new Microsoft.AspNetCore.Authorization.AuthorizationHandlerContext(new[] { requirement }, http.User, null)));

        http.Items["TenantName"] = "other";
        var sameTenant = new Microsoft.AspNetCore.Authorization.AuthorizationHandlerContext(new[] { requirement }, http.User, null);
        await handler.HandleAsync(sameTenant);
        Assert.IsTrue(sameTenant.HasSucceeded);
    }
}
