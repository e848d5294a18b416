/*
 * Registers identity services, JWT bearer authentication, authorization policies and
 * data-protection key storage on the service collection. AddJwtAuthentication registers one of two
 * bearer schemes, chosen by JaldaLinContext.UseAzureAuthForTenant. For the "Azure" scheme it first
 * runs InitializeSigningKeys, which fills the static SigningKeys field that the scheme's
 * validation parameters then read. GetSigningKeysAsync reads an OpenID configuration document,
 * follows its jwks_uri and loads the key set from it. The policy helpers register one named policy
 * holding a single requirement.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.ApiFramework.Services;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.DataProtection.Repositories;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Selmerel.ApiFramework;

public static class AuthenticationExtensions
{
    /// <summary>
    /// Set only by InitializeSigningKeys and read when the "Azure" bearer options are built, so it
    /// stays null until that method has completed.
    /// </summary>
    public static IEnumerable<SecurityKey> SigningKeys;

    public static IServiceCollection AddIdentity(this IServiceCollection services, Action<IdentityOptions> configureOptions)
    {
        var builder = services.AddIdentityCore<User>(configureOptions)
            .AddUserValidator<CustomUserValidator<User>>();
        // AddIdentityCore sets no role type, so a second IdentityBuilder is made over the same
        // services with Role as the role type. AddRoleStore and AddRoleManager below need that
        // role type.
        builder = new IdentityBuilder(builder.UserType, typeof(Role), builder.Services);
        builder.AddUserManager<AUserManager>();
        builder.AddSignInManager<ASignInManager>();
        builder.AddDefaultTokenProviders();
        builder.AddUserStore<AUserStore>();
        builder.AddRoleStore<ARoleStore>();
        builder.AddRoleManager<ARoleManager>();
        
        return services;
    }

    /// <summary>
    /// Both Azure configs must be present even when the "DefaultJWT" scheme is chosen. Otherwise
    /// the method throws before anything is registered.
    /// </summary>
    public static IServiceCollection AddJwtAuthentication(this IServiceCollection services, AppConfig appConfig, Action<JwtBearerOptions> configureOptions)
    {
        var azureB2cConfig = appConfig.AzureB2CEntraIdConfig; // Use Azure config if Entra approach is multi-tenant
        var azureB2bConfig = appConfig.AzureEntraIdConfig; // Use Azure config if Entra approach is single tenant
        
        if (azureB2cConfig == null || azureB2bConfig == null)
        {
            throw new Exception("Azure configuration is not set in appsettings.json");
        }

        // Keys are fetched synchronously before any scheme is added, so SigningKeys holds them
        // when the Azure options lambda assigns IssuerSigningKeys. A network failure here stops
        // registration.
        if (JaldaLinContext.UseAzureAuthForTenant)
        {
            InitializeSigningKeys(azureB2cConfig).GetAwaiter().GetResult();
        }
        
        var authenticationBuilder = services.AddAuthentication(options =>
        {
            options.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
        });

        if (JaldaLinContext.UseAzureAuthForTenant)
        {
            authenticationBuilder.AddJwtBearer("Azure", options =>
            {
                options.Authority = $"{azureB2cConfig.Authority}/{AzureConstants.TenantId}/v2.0";
                options.Audience = azureB2cConfig.ClientId;
                {
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        IssuerValidator = (issuer, securityToken, validationParameters) =>
                        {
                            // Checks run in order: an exact authority/tenant/v2.0 match for either
                            // config, then any issuer under either authority that ends in "/v2.0",
                            // then any issuer under TenantUrl. For example "{B2B
                            // Authority}/other-tenant/v2.0" passes the second check. Anything else
                            // throws.
                            if (issuer == $"{azureB2cConfig.Authority}/{AzureConstants.TenantId}/v2.0" ||
                                issuer == $"{azureB2bConfig.Authority}/{azureB2bConfig.TenantId}/v2.0") return issuer;

                            if (issuer.StartsWith(azureB2cConfig.Authority) && issuer.EndsWith("/v2.0") ||
                                issuer.StartsWith(azureB2bConfig.Authority) && issuer.EndsWith("/v2.0")) return issuer;

                            if (issuer.StartsWith(azureB2cConfig.TenantUrl)) return issuer;

                            throw new SecurityTokenInvalidIssuerException("Invalid issuer: " + issuer);
                        },
                        ValidateAudience = true,
                        ValidAudiences = new[] { azureB2cConfig.Audience, azureB2cConfig.ClientId, azureB2bConfig.Audience, azureB2bConfig.ClientId },
                        ValidateLifetime = true,
                        ValidateIssuerSigningKey = true,
                        IssuerSigningKeys = SigningKeys
                    };

                    // Runs after the defaults above, so the caller can override any of them.
                    configureOptions(options);
                }
            });
           }
        else
        {
            // Non-Azure scheme: one symmetric signing key, with issuer and audience each fixed to
            // a single value.
            authenticationBuilder.AddJwtBearer("DefaultJWT", options =>
            {
                options.SaveToken = true;
                options.RequireHttpsMetadata = true;
                options.ClaimsIssuer = "https://auth.example/";
                // Set token validation parameters
                options.TokenValidationParameters = new TokenValidationParameters()
                {
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes("<JWT_SIGNING_KEY_PLACEHOLDER_AT_LEAST_32_CHARS>")),
                    ValidateIssuer = true,
                    ValidIssuer = "https://auth.example/",
                    ValidateAudience = true,
                    ValidAudience = "https://auth.example/",
                    ValidateIssuerSigningKey = true,
                    RequireSignedTokens = true,
                    RequireExpirationTime = false,

                };

                // As in the Azure branch, the caller's settings are applied last.
                configureOptions(options);
            });
        }

        return services;
    }

    /// <summary>
    /// Merges keys from two discovery documents: the B2C sign-in policy document and the tenant's
    /// v2.0 document. A null result from either is treated as empty. Any HTTP or parse failure
    /// propagates to the caller and leaves SigningKeys unchanged.
    /// </summary>
    public static async Task InitializeSigningKeys(EntraIdConfig config)
    {
        var url = $"{AzureConstants.AzureB2CAuthorityUri}/v2.0/.well-known/openid-configuration?p=B2C_1_signin_local_account";
        var commonUrl = $"{config.Authority}/{AzureConstants.TenantId}/v2.0/.well-known/openid-configuration";

        var tenantSpecificSigningKeys = await GetSigningKeysAsync(url);
        var signingKeys = await GetSigningKeysAsync(commonUrl);

        SigningKeys = (tenantSpecificSigningKeys ?? Array.Empty<SecurityKey>()).Concat(signingKeys ?? Array.Empty<SecurityKey>()).Distinct();
    }
    
    /// <summary>
    /// Makes two GET requests with one client: first the discovery document, then the URL in its
    /// jwks_uri property. The JSON Web Key Set text from the second request is turned into
    /// SecurityKey objects.
    /// </summary>
    private static async Task<IEnumerable<SecurityKey>> GetSigningKeysAsync(string url)
    {
        using (var httpClient = new HttpClient())
        {
            var responseString = await httpClient.GetStringAsync(url);

            var jwksUrl = JObject.Parse(responseString)
                ?["jwks_uri"]
                ?.ToString();

            var keysCollection = await httpClient.GetStringAsync(jwksUrl);

            return new JsonWebKeySet(keysCollection).Keys;
        }
    }

    /// <summary>
    /// The factory runs once, here, so every evaluation of the policy shares that one requirement
    /// instance. A null factory throws before any policy is added.
    /// </summary>
    public static void AddAuthRequirementPolicy<TRequirement>(this AuthorizationOptions options, Func<TRequirement> requirementFactory, string name)
        where TRequirement : IAuthorizationRequirement
    {
        if (requirementFactory is null)
        {
            throw new ArgumentNullException(nameof(requirementFactory));
        }

        var requirement = requirementFactory();

        // Assuming options is of type AuthorizationOptions and has an AddPolicy method
        options.AddPolicy(name, policy =>
        {
            // Assuming the policy parameter is of type AuthorizationPolicyBuilder and has a Requirements property
            policy.Requirements.Add(requirement);
        });
    }

    /// <summary>
    /// The policy name is the requirement type's simple name; a type FooRequirement gives policy
    /// "FooRequirement". Two types with the same simple name in different namespaces therefore get
    /// the same policy name.
    /// </summary>
    public static void AddAuthRequirementPolicy<TRequirement>(this AuthorizationOptions options)
        where TRequirement : IAuthorizationRequirement, new()
    {
        options.AddPolicy(typeof(TRequirement).Name, policy => { policy.Requirements.Add(new TRequirement()); });
    }

    public static IServiceCollection AddAuthorizationPolicies(this IServiceCollection services,
        Action<AuthorizationOptions> configurePolicies)
    {
        // Policies are supplied through the callback, which can use the AddAuthRequirementPolicy
        // helpers above.
        services.AddAuthorization(configurePolicies);

        return services;
    }

    /// <summary>
    /// Routes data-protection key storage through AKeyMultiTenantRepository instead of the default
    /// XML repository.
    /// </summary>
    public static IServiceCollection ConfigureKeyRepository(this IServiceCollection services)
    {
        services.Configure<Microsoft.AspNetCore.DataProtection.KeyManagement.KeyManagementOptions>(options =>
        {
            options.XmlRepository = new AKeyMultiTenantRepository();
        });

        return services;
    }
}
