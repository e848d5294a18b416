/*
 * Sets up the listener service's dependency injection, message bus consumers, authorization, JWT
 * handling, Swagger and two plain-text HTTP endpoints on top of ApiServicesConfigurator.
 * ConfigureServices adds the base registrations first and then the listener's own. Some of these
 * depend on JaldaLinContext flags for cloud, product type and monolith mode, and it finishes with
 * Swagger generation (off cloud only) and SignalR. Authorization handlers and the policies for
 * their requirements are added in separate overrides. The JWT events let notification connections
 * pass their token in the query string. MonolithAppConfigurator reuses this class and calls these
 * same overrides.
 */
namespace Selmerel.TransferServiceSkeleton
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http.Headers;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using Selmerel.ApiFramework;
    using Selmerel.ApiFramework.Authorization;
    using Selmerel.ApiFramework.Consumers;
    using Selmerel.ApiFramework.Dashboard;
    using Selmerel.ApiFramework.Services;
    using Selmerel.Core;
    using Selmerel.DataContracts;
    using Selmerel.DataTransfer;
    using Selmerel.Events;
    using Selmerel.Events.ErrorEvents;
    using Selmerel.RulesEngine;
    using Selmerel.Services;
    using Selmerel.Transfer.Server;
    using Selmerel.TransferServiceSkeleton.Services;
    using global::MassTransit;
    using Microsoft.AspNetCore.Authentication.JwtBearer;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.DataProtection.KeyManagement;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.ResponseCompression;
    using Microsoft.AspNetCore.SignalR;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Options;
    using Microsoft.OpenApi.Models;
    using Newtonsoft.Json;
    using Swashbuckle.AspNetCore.SwaggerGen;

    public class ListenerServicesConfigurator : ApiServicesConfigurator
    {
        public ListenerServicesConfigurator(IConfiguration configuration, IHostEnvironment env)
            : base(configuration, env)
        {
        }

        /// <summary>
        /// A new ListenerConsumerConfigurations is created and a fresh type-to-settings map is
        /// built on every read of this property.
        /// </summary>
        protected override Dictionary<Type, ConsumerConfiguration> ConsumerConfigurations
            => new ListenerConsumerConfigurations().GetConfigurations();

        public override void ConfigureServices(IServiceCollection services)
        {
            // Base registrations come first, so anything registered below for the same service
            // type is added after them; with Microsoft DI the last registration wins when a single
            // instance is resolved.
            base.ConfigureServices(services);
            // The Windows service lifetime is added only when AppConfig.RunAsService is set.
            if (AppConfig.RunAsService)
                services.AddWindowsService();
            services.AddScoped<IApiServiceDifferentiator, ListenerServiceDifferentiator>();
#pragma warning disable CS0618
            services.AddScoped<Services.ServiceProvider>();
#pragma warning restore CS0618
            services.AddScoped<IRequestPreprocessors, RequestPreprocessorsListener>();
            services.AddScoped<SharedConnectionServiceWithFirewall>();
            
            // IJobService is left unregistered only when the product type is API and
            // RunMonolithServer is set together; in every other combination it resolves to
            // SendPreviewJobToWorkerService.
            if (!(JaldaLinContext.ProductServiceType == ProductServiceType.API
                  && JaldaLinContext.RunMonolithServer
                  ))
            {
                services.AddScoped<IJobService, SendPreviewJobToWorkerService>();
            }
            
            services.Configure<KeyManagementOptions>(opt => 
            { 
                // Data protection keys are stored and loaded through AKeyMultiTenantRepository
                // instead of the default key location.
                opt.XmlRepository = new AKeyMultiTenantRepository();
            });

            services.AddTransient<IEmailSender, EmailSenderService>();
            // HttpContextAccessor is registered under its concrete type as a singleton, so it is
            // resolved as HttpContextAccessor, not through IHttpContextAccessor.
            services.AddSingleton<HttpContextAccessor>();
            services.AddScoped<CatalogJobRunner>();
            services.AddScoped<DataGovernanceService>();
            services.AddScoped<ResourceCatalogArtifactService>();
            services.AddScoped<IProvidesHost,TenantService>();
            services.AddScoped<ResourceCatalogArtifactProvider>();
            services.AddScoped<IDashboardFilterWhereClause,DashboardFilterWhereClause>();
            services.AddScoped<AiDashboardService>();
            services.AddScoped<LLMClientService>();
#pragma warning disable CS0618
            // On cloud the Prometheus metrics service is created here, at registration time, with
            // the listener port from AppConfig.PrometheusConfig, and that one instance runs as a
            // hosted service with the host.
            if (JaldaLinContext.IsCurrentlyRunningOnCloud)
            {
                services.AddSingleton<IHostedService>(new PrometheusMetricsHostedService(AppConfig.PrometheusConfig.ListenerPort));
            }
#pragma warning restore CS0618
            services.AddResponseCompression(options =>
            {
                // ASP.NET Core leaves HTTPS responses uncompressed by default; this turns
                // compression on for them too, and the middleware itself is added in
                // ConfigureSwagger.
                options.EnableForHttps = true;
            });

            if (!JaldaLinContext.IsCurrentlyRunningOnCloud)
            {
                AddSwagerServices(services);
            }

            AddWebSocketServices(services);
        }
        
        public override void ConfigureConsumers(IBusRegistrationConfigurator busConfigurator)
        {
            // Base consumers are added first, then StartJobFaultHandler; each of the four AI relay
            // message types gets a request client that waits up to five minutes for a response
            // before the request times out.
            base.ConfigureConsumers(busConfigurator);
            busConfigurator.AddConsumer<StartJobFaultHandler>();
            busConfigurator.AddRequestClient<AiFunctionCallBatchRequestRelayMessage>(TimeSpan.FromMinutes(5));
            busConfigurator.AddRequestClient<AiSupportedFunctionListRelayMessage>(TimeSpan.FromMinutes(5));
            busConfigurator.AddRequestClient<AiRequestRequestPacketRelayMessage>(TimeSpan.FromMinutes(5));
            busConfigurator.AddRequestClient<AiClientProjectTemplateRequestRelayMessage>(TimeSpan.FromMinutes(5));
        }

        private static void AddWebSocketServices(IServiceCollection services)
        {
            // SignalR hub support; the custom IUserIdProvider supplies the user id that per-user
            // hub messages are matched against.
            services.AddSignalR();
            services.AddSingleton<IUserIdProvider, UserIdProvider>();
            services.AddScoped<NotificationService>();
            services.AddTransient<LineageImpactGeneratorService>();
        }

        private static void AddSwagerServices(IServiceCollection services)
        {
            services.AddSwaggerGen(c =>
            {
                // Full type names as schema ids keep two types with the same short name in
                // different namespaces from clashing in one Swagger document.
                c.CustomSchemaIds(type => type.FullName);
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "Listener API", Version = "v1" });
                c.SchemaFilter<EnumSchemaFilter>();
                // TimeSpan appears in the schema as a string in ISO 8601 duration format instead
                // of an object listing its properties.
                c.MapType<TimeSpan>(() => new OpenApiSchema
                {
                    Type = "string",
                    Format = "duration",
                    Example = OpenApiAnyFactory.CreateFromJson("\"P1DT2H3M4S\"")
                });
                c.OperationFilter<TenantSwaggerOperationFilter>();
                c.DocumentFilter<TenantSwaggerDocumentFilter>();
            });
        }

        protected override void ConfigureSwagger(IApplicationBuilder app)
        {
            // The JSON is served at /swagger/v1/swagger.json, the path the UI points to; "v1"
            // matches the SwaggerDoc name set in AddSwagerServices.
            app.UseSwagger();

            app.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "Data Pipeline Builder Server");
            });
            // Adds the compression middleware whose options were set in ConfigureServices.
            app.UseResponseCompression();
        }

        public override void AddAuthorizationHandlers(IServiceCollection services)
        {
            // Every handler is registered as IAuthorizationHandler, so the authorization service
            // runs all of them on each check, and each one acts only on the requirement types it
            // handles.
            services.AddScoped<IAuthorizationHandler, SelmerelUserRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, MultitenancyRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, VdmRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, PublishingUserRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, BasicAuthRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, ConnectionRequirementHandler>();
            services.AddScoped<IAuthorizationHandler, TenantRequirementHandler>();
            
            services.AddSingleton<IMcpGroupProvider, McpGroupProvider>();
        }

        public override void AddAuthorizationPolicies(AuthorizationOptions options)
        {
            base.AddAuthorizationPolicies(options);
            // The base policies are added first, then one policy per listener requirement; the
            // handlers that satisfy them come from AddAuthorizationHandlers.
            options.AddAuthRequirementPolicy<SelmerelUserRequirement>();
            options.AddAuthRequirementPolicy<MultitenancyRequirement>();
            options.AddAuthRequirementPolicy<VdmRequirement>();
            options.AddAuthRequirementPolicy<PublishingUserRequirement>();
            options.AddAuthRequirementPolicy<TenantRequirement>();
        }

        public override void ConfigureJwtOptions(JwtBearerOptions options)
        {
            // Assigning a new JwtBearerEvents replaces any handlers set earlier on these options,
            // so every event the listener needs is set in this one object.
            options.Events = new JwtBearerEvents
            {
                OnMessageReceived = context =>
                {
                    // SignalR connections from a browser cannot send an Authorization header, so
                    // the token arrives in the access_token query value. It is taken only for
                    // paths under /api/notify: StartsWithSegments matches /api/notify and
                    // /api/notify/x but not /api/notifyx. Otherwise context.Token stays unset and
                    // the Authorization header is read as usual.
                    var accessToken = context.Request?.Query["access_token"];
                    var path = context.HttpContext.Request?.Path ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(accessToken) && path.StartsWithSegments("/api/notify"))
                    {
                        context.Token = accessToken;
                    }

                    return Task.CompletedTask;
                },
                OnAuthenticationFailed = e =>
                {
                    // A failure is raised as a HandledExceptionEvent only when EnableAuthLogs is
                    // set; either way the completed task lets authentication fail just as it would
                    // without this handler.
                    if (AppConfig.EnableAuthLogs)
                    {
                        var authEvent = new HandledExceptionEvent(e.Exception);
                        JaldaLinContext.EventManager.RaiseEvent(authEvent);
                    }

                    return Task.CompletedTask;
                },
                OnTokenValidated = _ => Task.CompletedTask,
                OnChallenge = _ => Task.CompletedTask,
                OnForbidden = _ => Task.CompletedTask
            };
        }

        protected override void ConfigureCustomPaths(IApplicationBuilder app)
        {
            // MapWhen branches the pipeline only for the exact path "/" in any letter case, and
            // Run ends that branch, so later middleware never sees the root request.
            app.MapWhen(context => context.Request.Path.Equals("/", StringComparison.OrdinalIgnoreCase), rootApp =>
            {
                rootApp.Run(async context =>
                {
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "text/plain";
                    await context.Response.WriteAsync("Welcome to the Transfer Service!");
                });
            });

            app.MapWhen(ctx => ctx.Request.Path.Equals("/readiness", StringComparison.OrdinalIgnoreCase), rootApp =>
            {
                rootApp.Run(async ctx =>
                {
                    // Returns 200 while JaldaLinContext.IsReady is true and 503 otherwise, so a
                    // readiness probe sees failure until the flag turns true; the body names
                    // unhealthy tenant DBs as the reason.
                    ctx.Response.StatusCode = JaldaLinContext.IsReady ? 200 : 503;
                    ctx.Response.ContentType = "text/plain";
                    await ctx.Response.WriteAsync(
                        JaldaLinContext.IsReady
                            ? "Ready: Listener is healthy."
                            : "Not Ready: Tenant DBs are unhealthy."
                    );
                });
            });
        }
    }
}
