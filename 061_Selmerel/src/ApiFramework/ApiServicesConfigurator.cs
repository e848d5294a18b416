/*
 * Sets up the dependency injection container and the HTTP request pipeline shared by API services.
 * Subclasses supply authorization handlers and can add Swagger, custom paths, endpoints and JWT
 * bearer options through the virtual hooks. ConfigureServices registers the core services behind a
 * static flag, while ReConfigureServices repeats the registration without checking it. The flags
 * for services, app and MVC are static, so once one instance has completed a step, every later
 * instance in the process skips it. Configure fixes the middleware order: error handling, favicon,
 * custom paths, API errors, tenant paths, HTTPS redirection, routing, CORS, authentication, user
 * context, authorization, metrics and endpoints.
 */
using Selmerel.ApiFramework.Authorization;
using Selmerel.ApiFramework.Error_Handling;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Service;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Prometheus;
using System;
using System.Text;

namespace Selmerel.ApiFramework;

public abstract class ApiServicesConfigurator : CloudServiceConfigurator
{
    private IHostEnvironment _environment;

    protected ApiServicesConfigurator(IConfiguration configuration, IHostEnvironment env) : base(configuration)
    {
        _environment = env;
    }

    private static bool IsServiceConfigured { get; set; }

    private static bool IsAppConfigured { get; set; }

    private static bool IsMvcConfigured { get; set; }

    public override void ConfigureServices(IServiceCollection services)
    {
        if (IsServiceConfigured)
        {
            return;
        }

        base.ConfigureServices(services);

        ConfigureCoreServices(services);

        // The flag is set only after base and core registration both return, so a throw leaves the
        // next call free to retry.
        IsServiceConfigured = true;
    }

    /// <summary>
    /// Neither reads nor sets IsServiceConfigured, so core services are registered again on the
    /// given collection each time this is called.
    /// </summary>
    public override void ReConfigureServices(IServiceCollection services)
    {
        base.ReConfigureServices(services);
        ConfigureCoreServices(services);
    }

    private void ConfigureCoreServices(IServiceCollection services)
    {
        services.AddSingleton<IJwtFactory, JwtFactory>();
        services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
        services.AddEventMiddleware();
        services.AddScoped<IUserInfo, UserInfo>();
        services.AddScoped<IProvidesHost, TenantService>();
        services.AddSingleton<IAuthPersisterFactory, AuthPersisterFactory>();
      
        // Telemetry is registered only on cloud, matching the Application Insights logging that
        // the bootstrapper adds under the same condition.
        if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            services.AddApplicationInsightsTelemetry(options =>
            {
                options.ConnectionString = AppConfig.AzureApplicationInsightsConfig.ConnectionString;
            });
        }
        // jwt wire up
        services.Configure<JwtIssuerOptions>(options =>
        {
            byte[] symmetricKey = Encoding.UTF8.GetBytes(@"<JWT_SIGNING_KEY_PLACEHOLDER_AT_LEAST_32_CHARS>");
            // ValidFor is in whole days: for example, TokenExpirationDays 7 gives a seven-day
            // token lifetime. The options lambda runs when JwtIssuerOptions is first resolved, so
            // ApiSettings is read at that point.
            options.ValidFor = TimeSpan.FromDays(ApiSettings.GetDefault().TokenExpirationDays);
            // HMAC-SHA256 with a symmetric key means the same key bytes both sign and validate
            // tokens.
            options.SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(symmetricKey), SecurityAlgorithms.HmacSha256);
            options.Audience = "https://auth.example/";
            options.Issuer = "https://auth.example/";
        });

        // Virtual, so a subclass can replace the JWT bearer setup entirely; the default passes
        // ConfigureJwtOptions as the options hook.
        ConfigureJwtAuthentication(services);

        services.AddIdentity(ConfigureIdentityOptions);

        services.AddScoped<IClaimsTransformation, ClaimsTransformer>();

        // Base policies come from AddAuthorizationPolicies; subclass handlers are added right
        // after them.
        services.AddAuthorizationPolicies(AddAuthorizationPolicies);
        AddAuthorizationHandlers(services);

        services.Configure<DataProtectionTokenProviderOptions>(options =>
        {
            // Lifetime in minutes for tokens issued by the data protection token provider.
            options.TokenLifespan = TimeSpan.FromMinutes(ApiSettings.GetDefault().DataProtectorTokenExpirationMinutes);
        });
        services.AddDataProtection();

        services.ConfigureFormOptions();

        var mvc = services.AddMvc(option => option.EnableEndpointRouting = false);

        // SetupMvc has its own static guard, so JSON options are added at most once even when
        // services are reconfigured.
        SetupMvc(mvc);
    }

    public abstract void AddAuthorizationHandlers(IServiceCollection services);

    public virtual void ConfigureJwtAuthentication(IServiceCollection services)
    {
        services.AddJwtAuthentication(AppConfig, ConfigureJwtOptions);
    }

    public virtual void SetupMvc(IMvcBuilder mvc)
    {
        if (IsMvcConfigured)
        {
            return;
        }

        // Reference loops are ignored and enums are written as strings. When the resolver is
        // present it is cast to DefaultContractResolver, so that it skips SerializableAttribute.
        mvc.AddNewtonsoftJson(options =>
        {
            options.SerializerSettings.ReferenceLoopHandling =
                Newtonsoft.Json.ReferenceLoopHandling.Ignore;
            options.SerializerSettings.Converters.Add(new StringEnumConverter());
            if (options.SerializerSettings.ContractResolver != null)
            {
                ((DefaultContractResolver)options.SerializerSettings.ContractResolver).IgnoreSerializableAttribute = true;
            }
        });

        IsMvcConfigured = true;
    }

    public virtual void Configure(IApplicationBuilder app)
    {
        if (IsAppConfigured)
        {
            return;
        }

        // The development environment shows the detailed exception page; every other environment
        // sends HSTS headers.
        if (_environment.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }
        else
        {
            app.UseHsts();
        }

        // Unhandled exceptions that reach this point get status 500 and a fixed text body, and the
        // request path is logged.
        app.UseExceptionHandler(
            errorApp =>
            {
                errorApp.Run(
                    async context =>
                    {
                        context.Response.StatusCode = 500;
                        // Error can be null if the feature is absent; it is passed to LogError as
                        // it stands.
                        var error = context.Features.Get<IExceptionHandlerFeature>()?.Error;
                        context.RequestServices.GetRequiredService<ILogger<ApiServicesConfigurator>>().LogError(error, "Unhandled HTTP exception at {Path}", context.Request.Path);
                        await context.Response.WriteAsync("An error occurred");
                    });
            });

        // Swagger is wired only when not running on cloud, and the default hook does nothing.
        if (!JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            ConfigureSwagger(app);
        }

        // Placed before tenant, authentication and MVC middleware, so favicon requests are
        // answered without reaching them.
        ConfigureFaviconIgnoreRoute(app);

        ConfigureCustomPaths(app);

        // Registered after UseExceptionHandler, so exceptions from later middleware reach
        // ApiErrorHandler first.
        app.UseMiddleware<ApiErrorHandler>();

        AddPathMiddleware(app);

        app.UseHttpsRedirection();
            
        app.UseWebSockets();

        // Routing must come before CORS, authentication and authorization so that they can see the
        // selected endpoint and its metadata.
        app.UseRouting();

        app.UseCors(options => options.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader());

        app.UseAuthentication();

        // Runs between authentication and authorization, so it sees the authenticated user before
        // policies are evaluated.
        app.UseMiddleware<UserContextMiddleware>();

        app.UseAuthorization();
        // Comes after routing, so the metrics can use the matched route.
        app.UseHttpMetrics();

        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            MapEndpoints(endpoints);
        });

        // Set only after the whole pipeline is built, so a throw part-way leaves the next call
        // free to retry.
        IsAppConfigured = true;
    }

    protected virtual void ConfigureCustomPaths(IApplicationBuilder app)
    {
    }

    protected virtual void ConfigureSwagger(IApplicationBuilder app)
    {
    }

    private static void ConfigureFaviconIgnoreRoute(IApplicationBuilder app)
    {
        // Branches on the exact path /favicon.ico and ends with 204 No Content and an empty body.
        app.MapWhen(context => context.Request.Path == "/favicon.ico", appBuilder =>
        {
            appBuilder.Run(async context =>
            {
                context.Response.StatusCode = StatusCodes.Status204NoContent;
                await context.Response.CompleteAsync();
            });
        });
    }

    protected virtual void MapEndpoints(IEndpointRouteBuilder endpoints)
    {
    }

    protected void AddPathMiddleware(IApplicationBuilder app)
    {
        // Not virtual, so every subclass gets TenantPathMiddleware at this position in Configure.
        app.UseMiddleware<TenantPathMiddleware>();
    }

    private void ConfigureIdentityOptions(IdentityOptions options)
    {
        // Every password, lockout and sign-in value comes from ApiSettings except the fixed
        // five-minute lockout and the unique email rule.
        var securitySettings = ApiSettings.GetDefault();

        options.Password.RequireDigit = securitySettings.PasswordRequireDigit;
        options.Password.RequiredLength = securitySettings.PasswordLengthRequired;
        options.Password.RequireNonAlphanumeric = securitySettings.PasswordRequireNonAlphanumeric;
        options.Password.RequireUppercase = securitySettings.PasswordRequireUppercase;
        options.Password.RequireLowercase = securitySettings.PasswordRequireLowercase;
        options.Password.RequiredUniqueChars = securitySettings.PasswordUniqueCharsRequired;

        // Lockout settings 
        options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(5);
        // An account is locked for the five minutes above after this many failed sign-ins.
        options.Lockout.MaxFailedAccessAttempts = securitySettings.PasswordMaxFailedAccessAttempts;
        options.Lockout.AllowedForNewUsers = securitySettings.PasswordAllowedForNewUsers;

        // User settings
        options.User.AllowedUserNameCharacters = securitySettings.AllowedUserNameCharacters;
        options.SignIn.RequireConfirmedEmail = securitySettings.RequireConfirmedEmail;
        // Unique email is always required, whatever ApiSettings says.
        options.User.RequireUniqueEmail = true;
    }

    public virtual void AddAuthorizationPolicies(AuthorizationOptions options)
    {
        // The two base policies that every API service gets; overrides should call base to keep
        // them.
        options.AddAuthRequirementPolicy<BasicAuthRequirement>();
        options.AddAuthRequirementPolicy<ConnectionUserRequirement>();
    }

    /// <summary>
    /// Empty hook: a subclass can change JwtBearerOptions without overriding
    /// ConfigureJwtAuthentication.
    /// </summary>
    public virtual void ConfigureJwtOptions(JwtBearerOptions options)
    {
    }
}
