/*
 * Runs the listener, landlord, scheduler, worker and AI service in one process. The constructor
 * builds one configurator for each, and every configuration stage is forwarded to them in a fixed
 * order. Services and consumers go landlord, scheduler, worker, listener, AI; authorization and
 * JWT skip scheduler and worker; only worker and listener get receive endpoints; the HTTP pipeline
 * is Swagger, then AI, then listener. Registrations made after the forwarding calls override
 * theirs wherever a single instance is resolved.
 */
using System.Security.Claims;
using Selmerel.AiService;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Authorization;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Transfer.Server;
using global::MassTransit;
using Selmerel.WorkerServer;
using JobsOrchestrator;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MultitenantLandlordService;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Logging;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.OpenApi.Models;
using Selmerel.DataContracts;

namespace Selmerel.TransferServiceSkeleton
{
    public class MonolithAppConfigurator : ApiServicesConfigurator
    {
        public MonolithAppConfigurator(IConfiguration configuration, IHostEnvironment env)
            : base(configuration, env)
        {
            ListenerConfigurator = new ListenerServicesConfigurator(configuration, env);
            LandlordConfigurator = new LandlordServiceConfigurator(configuration, env);
            SchedulerConfigurator = new SchedulerConfigurator(configuration);
            WorkerConfigurator = new WorkerConfigurator(configuration);
            AiServiceConfigurator = new AiServiceConfigurator(configuration, env);
        }

        private ListenerServicesConfigurator ListenerConfigurator { get; }
        private LandlordServiceConfigurator LandlordConfigurator { get; }
        private SchedulerConfigurator SchedulerConfigurator { get; }
        private WorkerConfigurator WorkerConfigurator { get; }
        private AiServiceConfigurator AiServiceConfigurator { get; }

        /// <summary>
        /// Base Configure is not called; Swagger and response compression are added before the AI
        /// and listener pipelines, which follow in that order.
        /// </summary>
        public override void Configure(IApplicationBuilder app)
        {
            ConfigureSwagger(app);
            AiServiceConfigurator.Configure(app);
            ListenerConfigurator.Configure(app);
        }

        protected override void ConfigureSwagger(IApplicationBuilder app)
        {
            app.UseSwagger();

            app.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "Data Pipeline Builder Server");
            });
            app.UseResponseCompression();
        }


        public override void ConfigureServices(IServiceCollection services)
        {
            // Each sub-configurator runs its full ConfigureServices, and
            // ListenerServicesConfigurator's version calls its own base.ConfigureServices again,
            // so the shared base registrations run once more there.
            base.ConfigureServices(services);
            LandlordConfigurator.ConfigureServices(services);
            SchedulerConfigurator.ConfigureServices(services);
            WorkerConfigurator.ConfigureServices(services);
            ListenerConfigurator.ConfigureServices(services);
            AiServiceConfigurator.ConfigureServices(services);
            
            // These are registered after all sub-configurators, so they win over the listener's
            // ListenerServiceDifferentiator and RequestPreprocessorsListener when one instance is
            // resolved.
            services.AddScoped<IApiServiceDifferentiator, MonolithServiceDifferentiator>();
            services.AddScoped<IRequestPreprocessors, Selmerel.ApiFramework.Services.RequestPreprocessors>();
        }

        protected override void AddCacheService(IServiceCollection services)
        {
            // The cache lives in this process's memory, with InMemoryCacheService registered as
            // the singleton ICacheService.
            services.AddMemoryCache();
            services.AddSingleton<ICacheService, InMemoryCacheService>();
        }

        public override void SetupMvc(IMvcBuilder mvc)
        {
            // Adding the listener, landlord and AI service assemblies as application parts lets
            // MVC discover the controllers they contain.
            base.SetupMvc(mvc);
            mvc.AddApplicationPart(typeof(ListenerServicesConfigurator).Assembly);
            mvc.AddApplicationPart(typeof(LandlordServiceConfigurator).Assembly);
            mvc.AddApplicationPart(typeof(AiServiceConfigurator).Assembly);
        }

      
        public override void ConfigureConsumerReceiveEndpoints(IBusFactoryConfigurator cfg, IBusRegistrationContext context)
        {
            // Base is not called; only the worker and listener set up receive endpoints, worker
            // first.
            WorkerConfigurator.ConfigureConsumerReceiveEndpoints(cfg, context);
            ListenerConfigurator.ConfigureConsumerReceiveEndpoints(cfg, context);
        }

        public override void ConfigureJwtOptions(JwtBearerOptions options)
        {
            // If a sub-configurator assigns options.Events the way ListenerServicesConfigurator
            // does, each call replaces the earlier handlers, so the last one here (AI) sets the
            // events in effect.
            LandlordConfigurator.ConfigureJwtOptions(options);
            ListenerConfigurator.ConfigureJwtOptions(options);
            AiServiceConfigurator.ConfigureJwtOptions(options);
        }

        public override void ConfigureConsumers(IBusRegistrationConfigurator busConfigurator)
        {
            // Base ConfigureConsumers is not called here directly; ListenerServicesConfigurator's
            // override calls its own base, which uses the listener's consumer configurations.
            LandlordConfigurator.ConfigureConsumers(busConfigurator);
            SchedulerConfigurator.ConfigureConsumers(busConfigurator);
            WorkerConfigurator.ConfigureConsumers(busConfigurator);
            ListenerConfigurator.ConfigureConsumers(busConfigurator);
            AiServiceConfigurator.ConfigureConsumers(busConfigurator);
        }

        public override void AddAuthorizationHandlers(IServiceCollection services)
        {
            // All three add their handlers to the same collection, so the authorization service
            // runs handlers from every part on each check.
            LandlordConfigurator.AddAuthorizationHandlers(services);
            ListenerConfigurator.AddAuthorizationHandlers(services);
            AiServiceConfigurator.AddAuthorizationHandlers(services);
        }

        public override void AddAuthorizationPolicies(AuthorizationOptions options)
        {
            LandlordConfigurator.AddAuthorizationPolicies(options);
            ListenerConfigurator.AddAuthorizationPolicies(options);
            AiServiceConfigurator.AddAuthorizationPolicies(options);
        }
        
        
    }
}
