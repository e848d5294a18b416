/*
 * Starts the Selmerel transfer server and configures the ASP.NET Core web API that runs on top of
 * it. The constructor sets the system file path and product context, then creates, initializes and
 * starts the static TransferServerBootstrap. The runtime constructs Startup before it calls
 * ConfigureServices, so service registration can read the bootstrap's cluster settings, for
 * example to decide whether Google sign-in is added, and EmailSender can read its mail setup
 * later. ConfigureServices registers token issuing and validation, authorization policies, the
 * Identity managers and stores, Swagger and data protection. Configure then builds the middleware
 * pipeline. Tokens are signed and checked with the same ApplicationSecret key.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.DataProtection.KeyManagement;
using Microsoft.AspNetCore.DataProtection.Repositories;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Swashbuckle.AspNetCore.Filters;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Selmerel.Core;
using Selmerel.DataTransfer.Service;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Authentication.Cookies;
using Selmerel.Transfer.Server;
using System.Runtime.InteropServices;
using Selmerel.TransferServiceWebApi.Services;
using Selmerel.TransferServiceWebApi.Models;
using Microsoft.AspNetCore.Builder.Extensions;
using Microsoft.AspNetCore.Authentication.Google;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.OpenApi.Models;
using Selmerel.Localization;

namespace Selmerel.TransferServiceWebApi
{
    public class Startup
    {
        private IHostingEnvironment hostingEnvironment;

        public Startup(IConfiguration configuration, IHostingEnvironment env)
        {
            hostingEnvironment = env;

            // When running as a service, files live under the machine-wide common application data
            // folder, and the content root path from Program is used if that folder does not
            // exist. Otherwise files come from wwwroot/AdminFiles under the current directory.
            if (Program.isService)
            {
                JaldaLinContext.Paths.SystemFilePath =
                    FilePath.Combine(
                        new string[]
                        {
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            "Selmerel Software", "Selmerel Integration Server 8"
                        });

                if (!FilePath.DirectoryExists(JaldaLinContext.Paths.SystemFilePath))
                {
                    JaldaLinContext.Paths.SystemFilePath = Program.pathToContentRoot;
                }
            }
            else
            {
                JaldaLinContext.Paths.SystemFilePath = FilePath.Combine(new string[]
                {
                    FilePath.GetCurrentDirectory(), "wwwroot", "AdminFiles"
                });
            }

            JaldaLinContext.ProductType = ProductType.MonolithServer;
            JaldaLinContext.EventLogWriter = EventLogWriter.Create("Selmerel Integration Server 8");

            // The bootstrap is kept in a static field so other types, such as EmailSender, reach
            // the running server through Startup.Bootstrap.
            Bootstrap = new TransferServerBootstrap();
            // The handler is attached before Initialize and Start, so a shutdown that completes
            // during or after startup still reaches it.
            Bootstrap.ShutdownCompleted += Bootstrap_ShutdownCompleted;

            Bootstrap.Initialize();
            Bootstrap.Start();
        }

        /// <summary>
        /// Ends the whole process with exit code 0 once the transfer server reports that its
        /// shutdown is complete. This also stops the web host.
        /// </summary>
        private void Bootstrap_ShutdownCompleted(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            AddServices(services);

            services.AddResponseCompression(options => { options.EnableForHttps = true; });
            // Endpoint routing is turned off because Configure uses UseMvc, which requires it to
            // be disabled in this compatibility version.
            services.AddMvc(option => { option.EnableEndpointRouting = false; })
                .SetCompatibilityVersion(CompatibilityVersion.Version_3_0)
                .AddNewtonsoftJson(options =>
                {
                    // Reference loops are skipped so object graphs that point back to themselves
                    // do not fail serialization, and enums are written as their names.
                    options.SerializerSettings.ReferenceLoopHandling =
                        Newtonsoft.Json.ReferenceLoopHandling.Ignore;
                    options.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());

                    // The cast expects the resolver to be a DefaultContractResolver or a subclass.
                    // With IgnoreSerializableAttribute true, types marked [Serializable] are still
                    // serialized by their public members rather than their fields.
                    if (options.SerializerSettings.ContractResolver != null)
                        ((Newtonsoft.Json.Serialization.DefaultContractResolver) options.SerializerSettings
                            .ContractResolver)
                            .IgnoreSerializableAttribute = true;
                });
        }

        private void AddServices(IServiceCollection services)
        {
            // One token factory instance is shared for the application's lifetime.
            services.AddSingleton<IJwtFactory, JwtFactory>();
            services.AddScoped<IHttpContextAccessor, HttpContextAccessor>();
            services.AddScoped<IUserInfo, UserInfo>();

            // This delegate runs when JwtIssuerOptions are first requested and reads
            // ApplicationSecret and the expiry setting at that moment. The key bytes must match
            // the ones AddTokenAuthentication validates with, or issued tokens are rejected.
            // Example: a TokenExpirationDays of 7 gives a ValidFor of 7 days.
            services.Configure<JwtIssuerOptions>(options =>
            {
                var key = Encoding.UTF8.GetBytes(ApplicationSecret);

                options.ValidFor = TimeSpan.FromDays(ApiSettings.GetDefault().TokenExpirationDays);
                options.SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key),
                    SecurityAlgorithms.HmacSha256);
            });

            AddRequiredAuthProviders(services);

            services.AddAuthorization(options => ConfigureAuthorizationOptions(options));
            services.AddScoped<IAuthorizationHandler, SelmerelUserRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, VdmRequirementHandler>();

            var identityBuilder = services.AddIdentityCore<User>(options => SetIdentityOptions(options));

            // AddIdentityCore registers no role type, so a new builder carrying Role is made over
            // the same service collection. Without it, the role store and role manager calls below
            // would throw because the builder has no role type.
            identityBuilder =
                new IdentityBuilder(identityBuilder.UserType, typeof(Role), identityBuilder.Services);

            identityBuilder.AddUserManager<AUserManager>();
            identityBuilder.AddUserStore<AUserStore>();
            identityBuilder.AddRoleStore<ARoleStore>();
            identityBuilder.AddRoleManager<ARoleManager>();
            identityBuilder.AddSignInManager<ASignInManager>();
            // The default token providers supply the tokens used for e-mail confirmation, password
            // reset and similar flows.
            identityBuilder.AddDefaultTokenProviders();

            AddSwagger(services);

            services.AddTransient<IEmailSender, EmailSender>();

            services.AddDataProtection();
            // Data protection keys are kept through AKeyRepository instead of the default key
            // location.
            services.Configure<KeyManagementOptions>(opt => opt.XmlRepository = new AKeyRepository());
        }

        private void AddSwagger(IServiceCollection services)
        {
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo
                {
                    Title = "Lorlavia Server",
                    Version = "v1",
                    Description = "Selmerel Integration Server"
                });
                // When several actions share a path and method, only the first description goes
                // into the document.
                c.ResolveConflictingActions(apiDescriptions => apiDescriptions.First());
                c.OperationFilter<SecurityRequirementsOperationFilter>();
                // The "Bearer" definition lets the Swagger UI send the entered text in the
                // Authorization header. The global requirement below refers to it by this Id with
                // an empty scope list, so every operation is shown as needing it.
                c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    In = ParameterLocation.Header,
                    Description = "Please enter into field the word 'Bearer' following by space and JWT",
                    Name = "Authorization",
                    Type = SecuritySchemeType.ApiKey,
                });
                c.AddSecurityDefinition("OAuth2", new OpenApiSecurityScheme()
                {
                    Name = "Authorization",
                    In = ParameterLocation.Header,
                    Type = SecuritySchemeType.OAuth2,
                    Scheme = "oauth2"
                });

                c.AddSecurityRequirement(new OpenApiSecurityRequirement()
                {
                    {
                        new OpenApiSecurityScheme()
                        {
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "Bearer",
                            },
                            Scheme = "oauth2",
                            Name = "Bearer",
                            In = ParameterLocation.Header,
                        },
                        new List<string>()
                    }
                });

                // This scheme checks issuer and audience against the same JwtToken:Issuer setting
                // and uses JwtToken:SecretKey as the signing key. It does not check token
                // lifetime.
                services.AddAuthentication(option =>
                    {
                        option.DefaultAuthenticateScheme = "Bearer";
                        option.DefaultChallengeScheme = "Bearer";
                    })
                    .AddJwtBearer(options =>
                    {
                        options.TokenValidationParameters = new TokenValidationParameters
                        {
                            ValidateIssuer = true,
                            ValidateAudience = true,
                            ValidateLifetime = false,
                            ValidateIssuerSigningKey = true,
                            ValidIssuer = Configuration["JwtToken:Issuer"],
                            ValidAudience = Configuration["JwtToken:Issuer"],
                            IssuerSigningKey =
                                new SymmetricSecurityKey(
                                    Encoding.UTF8.GetBytes(Configuration["JwtToken:SecretKey"]))
                        };
                    });

                string startupApiXmlPath = "Selmerel.TransferServiceWebApi.xml";

                // The XML documentation files are optional. Each is included only when a file with
                // that relative name exists.
                if (FilePath.FileExists(startupApiXmlPath))
                {
                    c.IncludeXmlComments(startupApiXmlPath);
                }
                if (FilePath.FileExists("Selmerel.DataContracts.xml"))
                {
                    c.IncludeXmlComments("Selmerel.DataContracts.xml");
                }
            });

            // Makes schema generation follow the Newtonsoft settings above, for example enums
            // shown as strings.
            services.AddSwaggerGenNewtonsoftSupport();
        }

        private void AddRequiredAuthProviders(IServiceCollection services)
        {
            // Token authentication is added in every case. Google sign-in is added only when
            // cluster settings exist and enable it.
            AddTokenAuthentication(services);

            var cs = Bootstrap?.ClusterSettings;
            // Without a bootstrap or cluster settings the server runs with token authentication
            // only.
            if (cs == null)
                return;

            if (cs?.AuthenticationSetup?.GoogleApiInfo != null &&
                cs.AuthenticationSetup.GoogleApiInfo.Enabled)
            {
                // Passing a scheme name to AddAuthentication sets the default scheme. Because this
                // call comes after AddTokenAuthentication, it replaces the default set there with
                // "Cookies" whenever Google is enabled.
                services.AddAuthentication("Cookies")
                    .AddGoogle(googleOptions =>
                    {
                        googleOptions.ClientId = cs?.AuthenticationSetup?.GoogleApiInfo.ApiKey;
                        googleOptions.ClientSecret = cs?.AuthenticationSetup?.GoogleApiInfo.ApiSecret.Value;
                        // The correlation cookie that guards the Google sign-in round trip is
                        // marked HttpOnly, so scripts cannot read it.
                        googleOptions.CorrelationCookie = new CookieBuilder
                        {
                            HttpOnly = true
                        };
                    });
            }
        }

        private void AddTokenAuthentication(IServiceCollection services)
        {
            // Registers the scheme named by AuthenticationScheme as the default. SaveToken keeps
            // the raw token in the authentication properties. Issuer and audience are not checked,
            // a valid signature made with ApplicationSecret is required, and tokens without an
            // expiry are accepted.
            services.AddAuthentication(AuthenticationScheme)
            .AddJwtBearer(x =>
            {
                x.SaveToken = true;
                x.RequireHttpsMetadata = false;
                x.ClaimsIssuer = ClaimIssuer;

                x.TokenValidationParameters = new TokenValidationParameters
                {
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(ApplicationSecret)),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    RequireSignedTokens = true,
                    RequireExpirationTime = false,
                    ValidateIssuerSigningKey = true,
                };
            });
        }

        private void ConfigureAuthorizationOptions(AuthorizationOptions options)
        {
            // Callers must hold a "rol" claim whose value is "api_access".
            options.AddPolicy(AuthentincatedUser, policy =>
            {
                policy.RequireClaim("rol", "api_access");
            });

            // These two policies each hold one requirement only. The decision is made by the
            // authorization handlers registered in AddServices.
            options.AddPolicy("SelmerelUserRequirement", policy =>
            {
                policy.Requirements.Add(new SelmerelUserRequirement());
            });

            options.AddPolicy("VdmRequirement", policy =>
            {
                policy.Requirements.Add(new VdmRequirement());
            });
        }

        private void SetIdentityOptions(IdentityOptions options)
        {
            // Password and lockout rules are read from ApiSettings when the Identity options are
            // built. The lockout span is fixed at five minutes, and a unique e-mail is always
            // required. Example: with PasswordMaxFailedAccessAttempts of 3, the third wrong
            // password in a row locks a lockout-enabled account for 5 minutes.
            var settings = ApiSettings.GetDefault();

            // Password settings.
            options.Password.RequireDigit = settings.PasswordRequireDigit;
            options.Password.RequiredLength = settings.PasswordLengthRequired;
            options.Password.RequireNonAlphanumeric = settings.PasswordRequireNonAlphanumeric;
            options.Password.RequireUppercase = settings.PasswordRequireUppercase;
            options.Password.RequireLowercase = settings.PasswordRequireLowercase;
            options.Password.RequiredUniqueChars = settings.PasswordUniqueCharsRequired;

            // Lockout settings.
            options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(5);
            options.Lockout.MaxFailedAccessAttempts = settings.PasswordMaxFailedAccessAttempts;
            options.Lockout.AllowedForNewUsers = settings.PasswordAllowedForNewUsers;

            // User settings.
            options.SignIn.RequireConfirmedEmail = settings.RequireConfirmedEmail;
            options.User.RequireUniqueEmail = true;
        }


        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            // Swagger is placed ahead of the error handler and authentication, so its JSON and UI
            // are served without a token.
            app.UseSwagger();

            app.UseSwaggerUI(c =>
            {
                // The "v1" segment of this path matches the document name given in AddSwagger.
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "Lorlavia Server");
            });

            // Development shows detailed exception pages. Other environments send HSTS headers
            // instead.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }

            app.UseHttpsRedirection();

            // ApiErrorHandler is added before CORS, authentication and MVC, so it wraps everything
            // that runs after it.
            app.UseMiddleware<ApiErrorHandler>();
            app.UseCors(x => x
                .AllowAnyOrigin()
                .AllowAnyMethod()
                .AllowAnyHeader());

            // Authentication runs before ARouterMiddleware and MVC, so the user taken from the
            // token is already set when they run.
            app.UseAuthentication();
            app.UseResponseCompression();
            app.UseMiddleware<ARouterMiddleware>();
            app.UseMvc();

        }

        /// <summary>
        /// The UTF-8 bytes of this text sign tokens through JwtIssuerOptions and validate them in
        /// AddTokenAuthentication. Changing it makes every token issued earlier fail validation.
        /// </summary>
        public static string ApplicationSecret = "APPLICATION_SECRET_PLACEHOLDER";
        public static string AuthenticationScheme = "Bearer";
        private const string KeysFolderName = "SelmerelApiKeys";
        private const string ClaimIssuer = "selmerel.example";
        public const string AuthentincatedUser = "AuthenticatedUser";

        /// <summary>
        /// Set in the constructor and read during ConfigureServices and by EmailSender. It is null
        /// until a Startup has been constructed.
        /// </summary>
        public static TransferServerBootstrap Bootstrap;
    }
}
