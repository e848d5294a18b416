/*
 * Configures the Ai service host on top of the shared API configurator. ConfigureServices runs the
 * base registrations first, then adds bot, web chat, gRPC, MCP and optional call-answering
 * services, MVC with Newtonsoft JSON, and SignalR. The bus consumers added here go in before the
 * base ones, and one consumer runs in-process through the mediator. The SignalR hub lives at
 * /chathub, and the JWT events let only that path take its token from the query string.
 */
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Adapters;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.AiService.Services;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Microsoft.AspNetCore.Authorization;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Services;
using Selmerel.Transfer.AiAgent;
using Selmerel.WorkerServer.Services;
using MassTransit;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Builder.Integration.AspNet.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Azure.Messaging.EventGrid.SystemEvents;
using Azure.Communication.CallAutomation;
using Authorization = Selmerel.ApiFramework.Authorization;
namespace Selmerel.AiService;

public class AiServiceConfigurator : ApiServicesConfigurator
{
    public AiServiceConfigurator(IConfiguration configuration, IHostEnvironment env) : base(configuration, env)
    {
    }

    /// <summary>
    /// A new dictionary is built on every read of this property.
    /// </summary>
    protected override Dictionary<Type, ConsumerConfiguration> ConsumerConfigurations => new AiServiceConsumerConfigurations().GetConfigurations();

    public override void ConfigureServices(IServiceCollection services)
    {
       // Base registrations come first, so the ones below are added after them; when an interface
       // is registered more than once, DI resolves the last registration as the single service.
       base.ConfigureServices(services);
       
       services.AddScoped<IApiServiceDifferentiator, AiServiceDifferentiator>();
       // The MCP server controller takes the shared controller services and the tenant's MCP groups.
       services.AddScoped<Selmerel.TransferServiceSkeleton.Services.ServiceProvider>();
       services.AddScoped<IJobService, JobService>();
       services.AddScoped<Selmerel.ApiFramework.Dashboard.IDashboardFilterWhereClause, Selmerel.TransferServiceSkeleton.DashboardFilterWhereClause>();
       services.AddSingleton<Selmerel.DataContracts.IMcpGroupProvider, Selmerel.TransferServiceSkeleton.Services.McpGroupProvider>();
       services.AddHostedService<GrpcServerManager>();
       services.AddHttpContextAccessor();
       services.AddScoped<IBotAppCredentialsRepository, BotAppCredentialsRepository>();
       services.AddScoped<CustomCloudAdapterFactory>();
       services.AddSingleton<IBotTenantResolver, BotTenantResolver>();
       services.AddSingleton<IBot, BotHandler>();
       services.AddSingleton<IAiServiceManager, AiServiceManager>();
       services.AddSingleton<IWebChatManager, WebChatManager>();
       services.AddSingleton<IBotHandlerManager, BotHandlerManager>();
       services.AddSingleton<IGrpcServiceManager, GrpcServiceManager>();
        // Without a connection string neither the Call Automation client nor ICallAnsweringService
        // is registered, so any constructor that requires ICallAnsweringService cannot be resolved
        // in that case.
        if (!string.IsNullOrEmpty(AppConfig.AcsConnectionString))
        {
            // One client instance is created at configuration time and shared for the whole
            // process.
            services.AddSingleton(new CallAutomationClient(AppConfig.AcsConnectionString));
            services.AddSingleton<ICallAnsweringService, AcsCallAnsweringService>();
        }
        services.AddSingleton<IChannelHandlerFactory, ChannelHandlerFactory>();
        ConfigureMcpServer(services);
        // Hosted service for publishing metrics for Prometheus - only for cloud environment
        if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            // The instance is built now with the port read from configuration, and the host starts
            // it along with the other hosted services.
            services.AddSingleton<IHostedService>(new PrometheusMetricsHostedService(AppConfig.PrometheusConfig.AIServicePort));
        }
        services.AddResponseCompression(options =>
        {
            // Response compression is off for HTTPS requests unless this flag is set.
            options.EnableForHttps = true;
        });
        services
        .AddMvc(option => option.EnableEndpointRouting = false)
        .AddNewtonsoftJson(options =>
        {
            // Cycles in an object graph are skipped when writing instead of raising an exception.
            options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
            options.SerializerSettings.Converters.Add
                   (new Newtonsoft.Json.Converters.StringEnumConverter());
            // Only a DefaultContractResolver exposes this switch; with it set, types marked
            // [Serializable] are written by their public members rather than their private fields.
            if(options.SerializerSettings.ContractResolver is Newtonsoft.Json.Serialization.DefaultContractResolver resolver)
                resolver.IgnoreSerializableAttribute = true;
        });

        // Add WebSocket services
        AddWebSocketServices(services);
    }

    private static void ConfigureMcpServer(IServiceCollection services)
    {
        var mcpConfigurator = new McpServerConfigurator(services);
        mcpConfigurator.Configure();
    }

    protected override void AddMediator(IServiceCollection services)
    {
        // Mediator consumers run in-process, apart from the bus consumers added in
        // ConfigureConsumers.
        services.AddMediator(x =>
        {
            x.AddConsumer<AiAgentRelayMessageConsumer>();
        });
    }

    public override void ConfigureConsumers(IBusRegistrationConfigurator busConfigurator)
    {
        busConfigurator.AddConsumer<AiAgentGraphConsumer>();
        busConfigurator.AddConsumer<AiAgentReportConsumer>();
        busConfigurator.AddConsumer<AiFlowMonitoringConsumer>();
        busConfigurator.AddConsumer<AiRequestPacketConsumer>();
        busConfigurator.AddConsumer<AiFunctionCallConsumer>();
        busConfigurator.AddConsumer<AiFunctionCallResponseConsumer>();
        busConfigurator.AddConsumer<AiFunctionListConsumer>();
        // Only this consumer has a definition type, which supplies its own endpoint settings.
        busConfigurator.AddConsumer<NonJobConsumer, NonJobConsumerDefinition>();
        base.ConfigureConsumers(busConfigurator);
    }

    protected override void MapEndpoints(IEndpointRouteBuilder endpoints)
    {
        // This path and the one checked in ConfigureJwtOptions go together; changing one without
        // the other stops query-string tokens being used for the hub.
        endpoints.MapHub<ChatHub>("/chathub");
    }
    
    private static void AddWebSocketServices(IServiceCollection services)
    {
        // Add SignalR
        services.AddSignalR();
    }
    
    public override void AddAuthorizationHandlers(IServiceCollection services)
    {
        // The handlers are scoped, so each one can depend on other scoped services registered in
        // ConfigureServices.
        services.AddScoped<IAuthorizationHandler, Authorization.SelmerelUserRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.MultitenancyRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.VdmRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.PublishingUserRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.BasicAuthRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.ConnectionRequirementHandler>();
        services.AddScoped<IAuthorizationHandler, Authorization.TenantRequirementHandler>();
    }
    
    public override void AddAuthorizationPolicies(AuthorizationOptions options)
    {
        base.AddAuthorizationPolicies(options);
        options.AddAuthRequirementPolicy<Authorization.SelmerelUserRequirement>();
        options.AddAuthRequirementPolicy<Authorization.MultitenancyRequirement>();
        options.AddAuthRequirementPolicy<Authorization.VdmRequirement>();
        options.AddAuthRequirementPolicy<Authorization.PublishingUserRequirement>();
        options.AddAuthRequirementPolicy<Authorization.TenantRequirement>();
    }

    public override void ConfigureJwtOptions(Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerOptions options)
    {
        // Assigning a new events object replaces any JWT event handlers set earlier on these
        // options.
        options.Events = new Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerEvents
        {
            OnMessageReceived = context =>
            {
                // Check for access_token in query string for WebSocket connections
                var accessToken = context.Request.Query["access_token"];
                // Browser WebSocket and server-sent event clients cannot set an Authorization
                // header, so the hub's token has to come in the query string.
                var path = context.HttpContext.Request.Path;
                
                // StartsWithSegments matches whole segments: /chathub and /chathub/negotiate pass,
                // /chathubs does not. When Token stays unset, the handler reads the Authorization
                // header as usual.
                if (!string.IsNullOrWhiteSpace(accessToken) && 
                    path.StartsWithSegments("/chathub"))
                {
                    context.Token = accessToken;
                }
                return Task.CompletedTask;
            },
            OnAuthenticationFailed = e =>
            {
                // Failures are reported as events only when auth logging is enabled; either way
                // the default failure handling continues.
                if (AppConfig.EnableAuthLogs) JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(e.Exception));
                return Task.CompletedTask;
            },
            OnTokenValidated = _ =>
            {
                // These handlers add nothing, so validation, challenge and forbidden responses
                // follow the framework defaults.
                return Task.CompletedTask;
            },
            OnChallenge = _ =>
            {
                return Task.CompletedTask;
            },
            OnForbidden = _ =>
            {
                return Task.CompletedTask;
            }
        };
    }
    
    /// <summary>
    /// MapWhen branches only when the request path equals / (case ignored); Run ends that branch,
    /// so such requests never reach later middleware.
    /// </summary>
    protected override void ConfigureCustomPaths(Microsoft.AspNetCore.Builder.IApplicationBuilder app)
    {
        // Add root path handler
        app.MapWhen(context => context.Request.Path.Equals("/", StringComparison.OrdinalIgnoreCase),
            rootApp => rootApp.Run(async context =>
            {
                context.Response.StatusCode = 200;
                context.Response.ContentType = "text/plain";
                await context.Response.WriteAsync("Welcome to the Ai Service!");
            }));
    }
}
