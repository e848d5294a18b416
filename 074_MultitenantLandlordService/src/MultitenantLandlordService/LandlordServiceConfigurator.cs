/*
 * Configures the landlord API host. It registers landlord services and background workers, some of
 * them only under cloud or transport flags, and sets up MVC with Newtonsoft JSON settings. It also
 * adds MassTransit consumers and two sagas, role-based authorization policies with their handlers,
 * a plain-text reply at the root path, and Swagger generation and UI. Swagger generation is
 * registered only when not running on cloud, while ConfigureSwagger also turns on response
 * compression.
 */
using System.IO.Enumeration;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Saga;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.MultitenantLandlordService;
using Selmerel.Services;
using MassTransit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Swashbuckle.AspNetCore.SwaggerGen;
using TenantManagementService =
    MultitenantLandlordService.Services.TenantManagementService;

namespace MultitenantLandlordService;

public class LandlordServiceConfigurator(IConfiguration configuration, IHostEnvironment env)
    : ApiServicesConfigurator(configuration, env)
{
    public override void ConfigureServices(IServiceCollection services)
    {
        // Base registrations come first; with Microsoft DI, when a service type is registered
        // again below, the later registration is the one resolved for a single instance.
        base.ConfigureServices(services);

        services.AddScoped<IApiServiceDifferentiator, LandlordServiceDifferentiator>();

        // Singletons live for the whole process, so they must not depend on services registered
        // here as scoped, which live per request scope.
        services.AddSingleton<ICloudResourceManager, MicrosoftCloudResourceManagerService>();
        services.AddSingleton<IGitRepositoryManager, GitHubRepositoryManager>();
        services.AddSingleton<ITenantServer, Selmerel.MultitenantLandlordService.Server.TenantServer>();
        services.AddSingleton<ITenantManagementService, TenantManagementService>();
        services.AddScoped<IUserManagementService, Services.UserManagementService>();
        services.AddSingleton<GitAuthenticationService>();
        services.AddScoped<Services.TenantModificationService>();
        services.AddScoped<Services.OrganizationService>();
        services.AddScoped<Services.ProjectCatalogService>();
        services.AddSingleton<Services.TenantLicenseManagementService>();
        services.AddScoped<Services.ResourceQueueService>();
        services.AddScoped<IAzureAuthService, Services.AzureAuthService>();
        services.AddScoped<ICloudResourceBuilder, AzureCloudResourceBuilder>();
        services.AddScoped<IInvitationService, Services.InvitationService>();
        services.AddScoped<IEmailService, Services.AzureEmailService>();
        services.AddScoped<IAzureB2CUserService, Services.AzureB2CUserService>();
        services.AddScoped<AUserManager>();
        
        // Orphaned-job monitoring runs only in cloud deployments, a separate flag from
        // IsCurrentlyRunningOnCloud, which is checked below.
        if (JaldaLinContext.IsCloudDeployment)
        {
            services.AddHostedService<Services.OrphanedJobsMonitor>();
        }
        
        services.AddHostedService<Services.ServiceInfoPurger>();
        // The oldest-message-age poller is added only when MassTransit uses Azure Service Bus as
        // its transport.
        if (AppConfig.QueueTransport == MassTransitTransport.AzureServiceBus)
        {
            services.AddHostedService<Services.QueueOldestMessageAgePoller>();
        }


        if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            // Registered as a ready-made instance, so the metrics service is constructed here,
            // with the landlord port read from config at registration time.
            services.AddSingleton<IHostedService>(new PrometheusMetricsHostedService(AppConfig.PrometheusConfig.LandlordPort));
        }

        // Registers a named client with IHttpClientFactory; consumers obtain it by passing the
        // exact name PodStatusClient.
        services.AddHttpClient("PodStatusClient");

        services.AddScoped<IAuthorizationHandler, CloudPortalUserRequirementHandler>();

        // Compression is enabled for HTTPS too; the middleware itself is added by
        // UseResponseCompression in ConfigureSwagger.
        services.AddResponseCompression(options => options.EnableForHttps = true);

        if (!JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            AddSwagerServices(services);
        }
        // Endpoint routing is off, so MVC routes requests through its own router rather than
        // endpoint routing.
        services
            .AddMvc(option => option.EnableEndpointRouting = false)
            .AddNewtonsoftJson(options =>
            {
                // Cyclic references are skipped when serializing instead of raising an error.
                options.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                // Enums are written as their member names rather than their numbers, e.g. a status
                // value appears as its name in JSON.
                options.SerializerSettings.Converters.Add(new StringEnumConverter());

                // The cast requires the resolver to be a DefaultContractResolver or a subclass;
                // with IgnoreSerializableAttribute set, types marked Serializable are written by
                // their public members rather than their fields.
                if (options.SerializerSettings.ContractResolver is not null)
                {
                    ((DefaultContractResolver)options.SerializerSettings.ContractResolver).IgnoreSerializableAttribute =
                        true;
                }
            });
    }

    public override void ConfigureConsumers(IBusRegistrationConfigurator busConfigurator)
    {
        busConfigurator.AddConsumer<ServerDatabaseInfoModifiedMultiLandlordConsumer>();
        busConfigurator.AddConsumer<CreateGitRepositoryConsumer>();
        busConfigurator.AddConsumer<CreateResourceGroupConsumer>();
        busConfigurator.AddConsumer<DeleteResourceGroupConsumer>();
        busConfigurator.AddConsumer<CreateStorageAccountConsumer>();
        busConfigurator.AddConsumer<SaveTenantResourceConsumer>();
        busConfigurator.AddConsumer<DeleteStorageAccountConsumer>();
        busConfigurator.AddConsumer<CreateStorageContainerConsumer>();
        busConfigurator.AddConsumer<DeleteStorageContainerConsumer>();
        // In-memory saga repositories keep saga state in this process only, so it is lost on
        // restart and not shared across instances.
        busConfigurator.AddSagaStateMachine<CloudResourceSaga, CloudResourceSagaState>()
            .InMemoryRepository();
        busConfigurator.AddSagaStateMachine<TenantGitRepositorySaga, TenantGitRepositorySagaState>()
            .InMemoryRepository();
    }

    public override void AddAuthorizationPolicies(AuthorizationOptions options)
    {
        base.AddAuthorizationPolicies(options);
        // Each policy name wraps a CloudPortalUserRequirement with the listed role strings,
        // evaluated by the handler registered in ConfigureServices; controllers must use these
        // exact policy names.
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["ADMIN"]), "CloudPortalAdminPolicy");
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["USER"]), "CloudPortalUserPolicy");
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["ADMIN", "ROOT"]), "CloudPortalAdminOrRootPolicy");
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["ROOT"]), "CloudPortalRootPolicy");
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["CloudPortalAllUsers"]), "CloudPortalAllUsers");
        options.AddAuthRequirementPolicy(() => new CloudPortalUserRequirement(["SUPERADMIN"]), "CloudPortalSuperAdminPolicy");
        options.AddAuthRequirementPolicy<Services.MultitenantLandlordUserRequirement>();
    }

    public override void AddAuthorizationHandlers(IServiceCollection services)
    {
        services.AddScoped<IAuthorizationHandler, Services.MultitenantLandlordUserRequirementHandler>();
        services.AddScoped<TenantStorageCreationService>();
    }

    protected override void ConfigureCustomPaths(IApplicationBuilder app)
    {
        // Matches only the bare root path, case-insensitively; Run ends that branch, so other
        // paths such as /api continue down the main pipeline.
        app.MapWhen(context => context.Request.Path.Equals("/", StringComparison.OrdinalIgnoreCase),
            rootApp =>
            {
                rootApp.Run(async context =>
                {
                    context.Response.StatusCode = StatusCodes.Status200OK;
                    context.Response.ContentType = "text/plain";
                    await context.Response.WriteAsync("Welcome to the Landlord Service!");
                });
            });
    }

    protected override void ConfigureSwagger(IApplicationBuilder app)
    {
        app.UseSwagger();
        app.UseSwaggerUI(c =>
        {
            // The v1.1 segment must equal the document name given to SwaggerDoc, or the UI finds
            // no document.
            c.SwaggerEndpoint($"/swagger/v1.1/swagger.json", $"Landlord Server");
            c.RoutePrefix = "swagger";
        });
        app.UseResponseCompression();
    }

    private static void AddSwagerServices(IServiceCollection services)
    {
        services.AddSwaggerGen(c =>
        {
            c.SwaggerDoc("v1.1", new OpenApiInfo { Title = "Landlord API", Version = "v1.1" });
            // With the ApiKey type the UI sends the Authorization header exactly as typed, so
            // users enter the full Bearer-prefixed token.
            c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
            {
                In = ParameterLocation.Header,
                Description = "Please enter the Bearer token",
                Name = "Authorization",
                Type = SecuritySchemeType.ApiKey,
                BearerFormat = "JWT"
            });
            c.AddSecurityRequirement(new OpenApiSecurityRequirement
            {
                {
                    new OpenApiSecurityScheme
                    {
                        // The Id must match the Bearer definition name above so that operations
                        // are documented as requiring it.
                        Reference = new OpenApiReference
                        {
                            Type = ReferenceType.SecurityScheme,
                            Id = "Bearer"
                        }
                    },
                    Array.Empty<string>()
                }
            });

            c.DocumentFilter<ApiPrefixAdder>();
        });
    }
}
