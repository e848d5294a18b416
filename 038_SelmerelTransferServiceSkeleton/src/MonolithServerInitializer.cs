/*
 * Initializes the monolith through one initializer each for the listener, worker, landlord and AI
 * service. Every startup stage runs on its own base first and then on these, in the order
 * landlord, listener, worker, AI. Setup first creates the landlord catalog and the default
 * tenant's repository when they are absent, so later steps find them in place. Only the listener
 * and worker are told to shut down.
 */
using System;
using Selmerel.AiService;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Selmerel.WorkerServer;
using Microsoft.Extensions.Configuration;
using MultitenantLandlordService;

namespace Selmerel.TransferServiceSkeleton
{
    public class MonolithServerInitializer : CloudServiceInitializer
    {
        /// <summary>
        /// The base and the worker initializer get ProductType.MonolithServer, while the listener,
        /// landlord and AI initializers share the same serviceName, which defaults to the
        /// monolith's own.
        /// </summary>
        public MonolithServerInitializer(ProgramArguments programArguments, string serviceName = "Monolith Server") : base(ProductType.MonolithServer, programArguments, serviceName)
        {
            ListenerInitializer = new ListenerServiceInitializer(programArguments, serviceName);
            WorkerInitializer = new WorkerInitializer(ProductType.MonolithServer, programArguments);
            LandlordInitializer = new LandlordServiceInitializer(programArguments, serviceName);
            AiServiceInitializer = new AiServiceInitializer(programArguments, serviceName);
        }
        private ListenerServiceInitializer ListenerInitializer { get; }
        private WorkerInitializer WorkerInitializer { get; }
        private LandlordServiceInitializer LandlordInitializer { get; }
        private AiServiceInitializer AiServiceInitializer { get; }

        public override void PreconfigureSetup()
        {
            base.PreconfigureSetup();
            LandlordInitializer.PreconfigureSetup();
            ListenerInitializer.PreconfigureSetup();
            WorkerInitializer.PreconfigureSetup();
            AiServiceInitializer.PreconfigureSetup();
        }

        /// <summary>
        /// The repository is built first, so that the service registers in a catalog that exists.
        /// </summary>
        public override void Setup(IConfiguration config)
        {
            BuildRepositoryIfMissing();
            base.Setup(config);
            LandlordInitializer.Setup(config);
            ListenerInitializer.Setup(config);
            WorkerInitializer.Setup(config);
            AiServiceInitializer.Setup(config);
        }

        public override void SetupServices(IServiceProvider serviceProvider)
        {
            base.SetupServices(serviceProvider);
            LandlordInitializer.SetupServices(serviceProvider);
            ListenerInitializer.SetupServices(serviceProvider);
            WorkerInitializer.SetupServices(serviceProvider);
            AiServiceInitializer.SetupServices(serviceProvider);
        }

        /// <summary>
        /// A new installation's repository: on databases that hold no default tenant yet, the landlord
        /// catalog and the default tenant's repository are built with the product's builder, as the
        /// server manager's "Build repository and configure" command and the upgrade tool build them.
        /// </summary>
        private static void BuildRepositoryIfMissing()
        {
            // A null config or a config without TenantDbInfo leaves nothing to build into, so
            // startup goes on without building.
            var catalogDbInfo = SetupMultitenantConfig(JaldaLinContext.IsCloudDeployment)?.TenantDbInfo;
            if (catalogDbInfo == null)
                return;

            try
            {
                // The default tenant is looked up by its Name used as a subdomain, and any match
                // stops the build. Only DbProviderException counts as a missing catalog; any other
                // exception propagates out of Setup.
                if (new TenantPersister(catalogDbInfo).GetBySubdomain(TenantInfo.CreateDefaultTenant(AppConfig).Name) != null)
                    return;
            }
            catch (DbProviderException)
            {
                // No catalog yet.
            }

            StartUpHelper.LogInfo("Building the repository");
            // The catalog is built before the tenant repository, since the second call adds the
            // tenant repository to that catalog.
            var builder = new MultitenantRepositoryBuilder(catalogDbInfo, AppConfig);
            builder.BuildMultiTenantDb();
            builder.BuildTenantRepoAndAddToMultiTenantDb();
            StartUpHelper.LogInfo("Repository built");
        }

        public override void ShutdownGracefully()
        {
            // After the base, only the listener and worker initializers are shut down; the
            // landlord and AI initializers get no shutdown call here.
            base.ShutdownGracefully();

            ListenerInitializer.ShutdownGracefully();
            WorkerInitializer.ShutdownGracefully();
        }
    }
}
