/*
 * Bootstraps the process-wide state held in JaldaLinContext from configuration and the DI
 * container. The static constructor loads the environment-specific JSON configuration and the
 * AppConfig section once per process, then installs default managers and caches. Instances are
 * created per product type, and their steps are meant to run in order: PreconfigureSetup copies
 * config flags into the context, Setup resolves the multitenant database and registers the
 * service, and SetupServices wires in the resolved bus, mediator, cache, telemetry and shutdown
 * handling. Static flags turn each step into a no-op once it has completed, even across instances,
 * while Key Vault secrets and the Python runtime load in the background.
 */
using MassTransit;
using MassTransit.Mediator;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using MultitenantLandlordService.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Events;
using Selmerel.Core;
using Selmerel.DataContracts.Python;
using Selmerel.Core.Python;
using Selmerel.Services.MetricsServices;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;
using Selmerel.Transfer.Server;
using Serilog;
using Selmerel.DataTransfer.Events;
using Selmerel.DataTransfer.Server.Events;
using Microsoft.Extensions.Logging;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Workflow;
using Selmerel.RulesEngine;
using Selmerel.Core.Files;
using Selmerel.DataTransfer.PythonNet;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.Services
{
    public class AppInitializer
    {
        /// <summary>
        /// Base name of the JSON settings file; LoadBaseConfig appends the lowercased environment
        /// name and ".json" to it.
        /// </summary>
        private const string ConfigFileName = "appsettings";
        /// <summary>
        /// Once-only guard for InstantiatePythonEnvironment: 0 until the first call claims it
        /// through Interlocked.CompareExchange, 1 afterwards.
        /// </summary>
        private static int _pythonEnvironmentConfigured;

        public ProductType ProductType { get; }
        public ProgramArguments Args { get; }
        /// <summary>
        /// Assigned only by the static constructor, so every instance and static member sees the
        /// same configuration.
        /// </summary>
        public static IConfiguration Configuration { get; }
        /// <summary>
        /// Built from Configuration in the static constructor; GetAppSettings returns an empty
        /// instance for the desktop client.
        /// </summary>
        public static AppConfig AppConfig { get; }

        /// <summary>
        /// Binds the "AppConfig" section and validates it for server products. A missing section
        /// throws, and because this runs inside the static constructor, that surfaces as a
        /// TypeInitializationException on first use of the class. For the integration server, an
        /// InMemory queue transport is rejected unless the monolith server runs in the same
        /// process.
        /// </summary>
        private static AppConfig GetAppSettings()
        {
            if (JaldaLinContext.ProductServiceType == ProductServiceType.DesktopClient)
            {
                return new();
            }

            var appConfig = Configuration.GetSection("AppConfig").Get<AppConfig>();

            if (appConfig == null)
            {
                if (JaldaLinContext.ProductServiceType == ProductServiceType.DesktopClient)
                {
                    return new();
                }

                throw new Exception("AppConfig is null");
            }

            if (JaldaLinContext.ProductServiceType == ProductServiceType.IntegrationServer)
            {
                if (!appConfig.RunMonolithServerInTransferService &&
                    appConfig.QueueTransport == MassTransitTransport.InMemory)
                {
                    throw new Exception("Invalid config. RunMonolithServerInTransferService should be true when using InMemory transport.");
                }
            }

            return appConfig;
        }

        /// <summary>
        /// These three flags are static, so a second AppInitializer instance skips the steps the
        /// first instance has already completed.
        /// </summary>
        private static bool IsPreconfigured { get; set; }

        private static bool IsConfigured { get; set; }

        private static bool IsBaseServicesSetupComplete { get; set; }

        /// <summary>
        /// Only records the product type and arguments; the setup steps run when callers invoke
        /// them.
        /// </summary>
        public AppInitializer(ProductType productType, ProgramArguments args)
        {
            LaunchDebuggerIfDebugMode(args);
            ProductType = productType;
            Args = args;
        }

        /// <summary>
        /// Runs once per process before the first use of the class. The order matters:
        /// Configuration must exist before GetAppSettings binds from it. The managers below are
        /// replaced or wrapped by later steps, for example when InstantiateEventManager swaps out
        /// the EventManager.
        /// </summary>
        static AppInitializer()
        {
            Configuration = LoadBaseConfig();
            AppConfig = GetAppSettings();

            _pythonEnvironmentConfigured = 0; // atomic flag: 0 = not started

            JaldaLinContext.EventManager = new EventManager();
            JaldaLinContext.Functions = new FunctionManager();
            JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
            JaldaLinContext.FSProviders = new FSProviderManager();
            JaldaLinContext.Client.AdmClientModelCache = new AdemClientModelInfoCache();
            JaldaLinContext.AdmRemotingProxyFactory = new AdmRemotingProxyFactory();
        }

        /// <summary>
        /// Copies AppConfig values into JaldaLinContext and migrates older config files. Callers
        /// should run this before Setup, which reads IsCloudDeployment set here.
        /// </summary>
        public virtual void PreconfigureSetup()
        {
            // Returns early on repeat calls, so the values below are copied only once per process.
            if (IsPreconfigured) return;

            JaldaLinContext.ProductType = ProductType;

            // True for every product type except the three listed.
            var isTransferServiceMode = ProductType != ProductType.TransferServiceAdm &&
                                        ProductType != ProductType.TransferServiceMaintenance &&
                                        ProductType != ProductType.TransferServiceTest;

            JaldaLinContext.Client.Servers = new ServerApis(isTransferServiceMode);

            // Set before the migration step below, which reads this path as the destination for
            // copied files.
            JaldaLinContext.Paths.SystemFilePath = Selmerel.Core.Common.GetCommonInitDirectory();

            MigrateConfigFromPreviousVersion();

            JaldaLinContext.IsCurrentlyRunningOnCloud = AppConfig.IsCurrentlyRunningOnCloud;
            JaldaLinContext.RunMonolithServer = AppConfig.RunMonolithServerInTransferService;

            // Overwrites a process-wide constant, so any code that reads the default tenant
            // database name must run after this point.
            MultiTenancyConstants.StrSelmerelDefault = AppConfig.RepoDbInfo.Lorlavia.TenantDefaultDbName;
            JaldaLinContext.IsQaPackage = AppConfig.IsQaOrDebug;
            JaldaLinContext.EventVerbosity = AppConfig.EventVerbosity;
            JaldaLinContext.IsCloudDeployment = AppConfig.IsCloudDeployment;

            JaldaLinContext.UseAzureAuthForTenant = AppConfig.UseAzureAuthentication;

            Console.WriteLine($@"{nameof(JaldaLinContext.IsCloudDeployment)}: {JaldaLinContext.IsCloudDeployment}");

            IsPreconfigured = true;
        }

        /// <summary>
        /// The config parameter is not read; everything comes from the static AppConfig and from
        /// JaldaLinContext. IsCloudDeployment must already have been set by PreconfigureSetup, or
        /// the non-cloud loading path is taken.
        /// </summary>
        public virtual void Setup(IConfiguration config)
        {
            if (IsConfigured) return;

            var multitenantConfig = SetupMultitenantConfig(JaldaLinContext.IsCloudDeployment);

            // A null result is replaced by an empty MultitenantConfig, so the context never holds
            // null here.
            JaldaLinContext.MultitenantConfig = multitenantConfig ?? new();

            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            // Without tenant database info, the method returns before setting IsConfigured, so a
            // later call runs the whole step again.
            if (dbInfo is null) return;

            // If all registration attempts fail, the exception leaves Setup here and IsConfigured
            // stays false.
            RegisterServiceAvailability(dbInfo);
            JaldaLinContext.FilePathSubstitution = AppConfig.FilePathSubstitution;
            IsConfigured = true;
        }

        /// <summary>
        /// Wires the resolved services into JaldaLinContext. Throws if the bus, mediator, host
        /// lifetime, or the fallback IMemoryCache is not registered.
        /// </summary>
        public virtual void SetupServices(IServiceProvider serviceProvider)
        {
            if (IsBaseServicesSetupComplete) return;

            // Checked before any service is resolved, so a missing section stops the method before
            // any context values are set.
            if (AppConfig?.AzureEntraIdConfig is null)
            {
                throw new Exception("AzureEntraIdConfig is not set in appsettings.json");
            }

            // Retrieve secrets from Azure Key Vault
            var entraIdConfig = AppConfig.AzureEntraIdConfig;
            var credential = new ClientSecretCredential(entraIdConfig.TenantId, entraIdConfig.ClientId, entraIdConfig.ClientSecret);
            // Not awaited: secret loading runs concurrently with the rest of the wiring, so the
            // AzureVaultContext values may still be unset when this method returns.
            _ = LoadSecretsIntoContextAsync(new SecretClient(new Uri(AppConfig.KeyVaultUri), credential));

            // GetRequiredService throws when the type is not registered, which aborts the step
            // before IsBaseServicesSetupComplete is set.
            var bus = serviceProvider.GetRequiredService<IBus>();
            JaldaLinContext.MassTransitBus = bus;
            JaldaLinContext.MassTransitMediator = serviceProvider.GetRequiredService<IMediator>();

            JaldaLinContext.ServiceProvider = serviceProvider;

            var telemetryClient = serviceProvider.GetService<TelemetryClient>();
            if (telemetryClient is not null)
            {
                telemetryClient.Context.GlobalProperties["Environment"] = AppConfig.EnvironmentName;
                // On cloud hosts the default EventManager is replaced by one that writes to
                // Application Insights, and only when a TelemetryClient is registered.
                if (JaldaLinContext.IsCurrentlyRunningOnCloud)
                {
                    InstantiateEventManager(telemetryClient);
                }
            }

            if (JaldaLinContext.IsCurrentlyRunningOnCloud)
            {
                // Runs after the possible EventManager replacement, so the subscribers attach to
                // whichever manager is current; without a TelemetryClient they attach to the
                // original one.
                AddEventSubscribers();
            }

            ICacheService cache = serviceProvider.GetService<ICacheService>();
            if (cache == null)
            {
                // Falls back to an in-memory cache over the container's IMemoryCache when no
                // ICacheService is registered.
                cache = new InMemoryCacheService(serviceProvider.GetRequiredService<IMemoryCache>());
            }

            JaldaLinContext.CacheService = cache;

            var appLifetime = serviceProvider.GetRequiredService<IHostApplicationLifetime>();
            // Resolved now, outside the callback, and may be null; the callback uses the
            // null-conditional operator to allow for that.
            var tenantServerManager = serviceProvider.GetService<ITenantServerManager>();

            // Registered once, because the completion flag below prevents a second registration.
            // The shutdown event is raised outside the try block, so a failure while raising it is
            // not caught here.
            appLifetime.ApplicationStopping.Register(() =>
            {
                JaldaLinContext.EventManager.RaiseEvent(new GracefulShutdownEvent($"Shutting down: {JaldaLinContext.ServiceName}"));

                try
                {
                    if (JaldaLinContext.IsLinux)
                    {
                        File.WriteAllText("/dev/termination-log", "GracefulShutdown");
                    }

                    // Each TransferServer tenant's SafeShutdown is started on the thread pool and
                    // is not awaited, so ShutdownGracefully runs while those shutdowns may still
                    // be in progress.
                    tenantServerManager?.Tenants.OfType<TransferServer>().ForEach(tenant => Task.Run(tenant.SafeShutdown));

                    ShutdownGracefully();
                }
                catch (Exception exception)
                {
                    JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(exception));
                }
            });

            IsBaseServicesSetupComplete = true;
        }

        /// <summary>
        /// Virtual hook with an empty body; the stopping callback calls it after the tenant
        /// shutdowns have been started.
        /// </summary>
        public virtual void ShutdownGracefully()
        {

        }

        /// <summary>
        /// Replaces the current EventManager with one backed by an AppInsightsEventWriter. The new
        /// writer reuses the previous writer's RunId and TempFilePath, so events keep the same run
        /// identity. The old manager is disposed first. The unhandled-exception and unobserved-task
        /// handlers are attached only on this path, which means only on cloud hosts that have a
        /// TelemetryClient.
        /// </summary>
        private void InstantiateEventManager(TelemetryClient telemetryClient)
        {
            var oldEventManager = JaldaLinContext.EventManager;
            var oldEventWriter = oldEventManager.EventWriter;

            try
            {
                oldEventManager.Dispose();

                JaldaLinContext.EventManager = new EventManager(
                    new AppInsightsEventWriter(
                        telemetryClient,
                        runId: oldEventWriter.RunId,
                        tempFilePath: oldEventWriter.TempFilePath
                    )
                );

                AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                {
                    Log.Fatal(e.ExceptionObject as Exception, "Unhandled AppDomain exception");
                    // Serilog buffers its output; without the flush, the fatal entry could be lost
                    // when the process terminates.
                    Log.CloseAndFlush();   // flush before process exit
                };

                TaskScheduler.UnobservedTaskException += (s, e) =>
                {
                    Log.Error(e.Exception, "Unobserved Task exception");
                    // Marks the exception as observed so it is only logged and not escalated by
                    // the runtime.
                    e.SetObserved();
                };
            }
            catch (DbProviderException e)
            {
                oldEventManager.RaiseEvent(new UnhandledExceptionEvent(e));
            }
        }

        /// <summary>
        /// A single metrics service, backed by a PrometheusMetricsService, is shared by eight of
        /// the subscribers; DownloadEventSubscriber takes no service. SetupServices calls this at
        /// most once per process, so subscribers are not added twice.
        /// </summary>
        private static void AddEventSubscribers()
        {
            var service = new CommonApplicationInsightService(new PrometheusMetricsService());
            JaldaLinContext.EventManager.AddSubscriber(new PendingCountUpdatedEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new RunningProcessesUpdatedEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new ServerEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new JobManagementEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new ExceptionEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new RecordsCountEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new ActiveDbConnectionsEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new QueueEventSubscriber(service));
            JaldaLinContext.EventManager.AddSubscriber(new DownloadEventSubscriber());
        }

        private static void LaunchDebuggerIfDebugMode(ProgramArguments args)
        {
        }

        /// <summary>
        /// Copies the listed configuration files from the previous version's system folder into the
        /// current one. It never overwrites a file that already exists at the destination. A
        /// failure on one file is logged and the remaining files are still attempted, and the outer
        /// catch keeps any failure from stopping startup.
        /// </summary>
        private static void MigrateConfigFromPreviousVersion()
        {
            try
            {
                var systemFilePath = JaldaLinContext.Paths.SystemFilePath;

                if (!JaldaLinContext.IsWindows)
                {
                    // non-Windows: no migration of this type needed
                    return;
                }

                // Derives the previous folder by swapping the version segment of the path. If the
                // path does not contain the current version string, Replace returns it unchanged
                // and the equality check below ends the migration.
                var previousSystemFilePath = systemFilePath.Replace("Selmerel Integration Server 11.2", "Selmerel Integration Server 11.1");

                if (string.Equals(systemFilePath, previousSystemFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                if (!Directory.Exists(previousSystemFilePath))
                {
                    return;
                }

                var filesToMigrate = new[]
                {
                    DataContracts.ServerConstants.ServerDbInfoFileName,
                    "MultitenantConfig.xml",
                    "Lorlavia.lic",
                    "LicenseActivationTracker"
                };

                // Creates the destination folder only after confirming that there is an old folder
                // to copy from.
                if (!Directory.Exists(systemFilePath))
                {
                    Directory.CreateDirectory(systemFilePath);
                }

                var migratedFiles = new List<string>();

                foreach (var fileName in filesToMigrate)
                {
                    var oldFilePath = Path.Combine(previousSystemFilePath, fileName);
                    var newFilePath = Path.Combine(systemFilePath, fileName);

                    // Only migrate if old file exists and new file doesn't exist
                    if (File.Exists(oldFilePath) && !File.Exists(newFilePath))
                    {
                        try
                        {
                            File.Copy(oldFilePath, newFilePath);
                            migratedFiles.Add(fileName);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Warning: Could not migrate {fileName}: {ex.Message}");
                        }
                    }
                }

                if (migratedFiles.Count > 0)
                {
                    Console.WriteLine($"Migrated {migratedFiles.Count} config file(s) from version 11.1 to 11.2:");
                    foreach (var file in migratedFiles)
                    {
                        Console.WriteLine($"  - {file}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Log but don't fail startup if migration fails
                Console.WriteLine($"Warning: Config migration from previous version failed: {ex.Message}");
            }
        }

        /// <summary>
        /// The desktop client gets an empty configuration, which is why GetAppSettings
        /// short-circuits for that product type. As a side effect, this method stores the
        /// environment name in JaldaLinContext during static initialisation.
        /// </summary>
        private static IConfiguration LoadBaseConfig()
        {
            if (JaldaLinContext.ProductServiceType == ProductServiceType.DesktopClient)
            {
                return new ConfigurationBuilder()
                    .Build();
            }

            var environment = DeploymentConfiguration.GetAspNetCoreEnvironment();

            JaldaLinContext.AppRuntimeEnvironment = environment;
            Console.WriteLine($@"Environment: {environment}");

            var builder = new ConfigurationBuilder();
            // The file is required, so startup fails if it is missing. For example, an environment
            // named Staging loads appsettings.staging.json.
            builder.AddJsonFile($"{ConfigFileName}.{environment.ToLowerInvariant()}.json", optional: false, reloadOnChange: true);
            // Added after the JSON file, so an environment variable overrides a JSON value with
            // the same key.
            builder.AddEnvironmentVariables();

            return builder.Build();
        }

        /// <summary>
        /// This is specifically used to configure and get the multitenant config for the Cloud version
        /// </summary>
        public static MultitenantConfig SetupMultitenantConfig(bool isCloudDeployment)
        {
            // On non-cloud deployments the configuration comes from ServerPropertiesBootstrap and
            // the AppConfig repository settings are ignored.
            if (!isCloudDeployment)
            {
                return ServerPropertiesBootstrap.LoadMultiTenantConfig();
            }

            var azureRepoDb = AppConfig.RepoDbInfo.Lorlavia;
            var databaseInfo = new DatabaseInfo
            {
                Server = azureRepoDb.Server,
                Database = azureRepoDb.LandlordDatabase,
                User = azureRepoDb.User,
                Password = azureRepoDb.Password,
                DataProvider = (DataProviderType)EnumProcessor.GetValueForDescription(typeof(DataProviderType), azureRepoDb.DataProvider),
            };

            if (!string.IsNullOrEmpty(azureRepoDb.Schema))
            {
                // A configured schema overwrites a process-wide constant, which then also affects
                // later readers of that constant.
                MultiTenancyConstants.StrMultiTenantDbSchema = azureRepoDb.Schema;
            }
            
            // Schema and TableSchema both get the constant, whether it was just overridden or kept
            // at its existing value.
            databaseInfo.Schema = databaseInfo.TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema;

            return new MultitenantConfig()
            {
                TenantDbInfo = databaseInfo,
            };
        }

        /// <summary>
        /// Makes up to three immediate attempts, with no delay between them, to insert this service
        /// into the repository. The exception filter catches failures only on attempts 1 and 2,
        /// raising a critical event each time. A third failure propagates to the caller, and
        /// success raises a registration event and ends the loop.
        /// </summary>
        private void RegisterServiceAvailability(DatabaseInfo multiTenantDatabaseInfo)
        {
            var serviceInfo = new ServiceInfoPersister(multiTenantDatabaseInfo);

            var maxRetries = 3;

            for (var attempt = 1; attempt <= maxRetries; attempt++)
            {
                try
                {
                    serviceInfo.InsertServiceIntoRepository();

                    JaldaLinContext.EventManager.RaiseEvent(new AppRegisteredEvent("Service registered successfully."));

                    break;
                }
                catch (Exception ex) when (attempt < maxRetries)
                {
                    JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(ex) { IsCritical = true });
                }
            }
        }

        /// <summary>
        /// Safe to call from several threads: CompareExchange returns 0 only to the first caller
        /// and moves the flag to 1, so later callers return. The flag is never reset, so a failed
        /// start is not retried.
        /// </summary>
        protected void InstantiatePythonEnvironment()
        {
            if (Interlocked.CompareExchange(ref _pythonEnvironmentConfigured, 1, 0) != 0)
            {
                return;
            }

            // Not awaited, so JaldaLinContext.PythonEnvironmentManager stays unset until this
            // background task has run.
            _ = Task.Run(() =>
            {
                JaldaLinContext.PythonEnvironmentManager = new PythonEnvironmentManager(new PythonServerEnvironmentLogger());
                _ = new PythonNetManager(logger: new PythonServerEnvironmentLogger());
            });
        }

        /// <summary>
        /// Each mapping pairs a secret name from configuration with a setter for its value and a
        /// setter that records the name. Names that are null or blank are skipped, and the
        /// remaining secrets are fetched concurrently. A failed fetch prints a warning and leaves
        /// both fields unset. For example, if three of the eleven names are blank, eight requests
        /// run.
        /// </summary>
        protected static async Task LoadSecretsIntoContextAsync(SecretClient secretClient)
        {
            var ghSecretsConfig = AppConfig.AzureKeyVaultSecretNames;
            if (ghSecretsConfig is null)
            {
                return;
            }

            var secretMappings = new (string, Action<string>, Action<string>)[]
            {
                (ghSecretsConfig.OpenAiOrgId, val => AzureVaultContext.OpenAiOrgId = val, val => AzureVaultContext.OpenAiOrgIdKeyName = val),
                (ghSecretsConfig.OpenAiKey, val => AzureVaultContext.OpenAiKey = val, val => AzureVaultContext.OpenAiKeyName = val),
                (ghSecretsConfig.AzureOpenAiKey, val => AzureVaultContext.AzureOpenAiKey = val, val => AzureVaultContext.AzureOpenAiKeyName = val),
                (ghSecretsConfig.AnthropicKey, val => AzureVaultContext.AnthropicKey = val, val => AzureVaultContext.AnthropicKeyName = val),
                (ghSecretsConfig.LlamaKey, val => AzureVaultContext.LlamaKey = val, val => AzureVaultContext.LlamaKeyName = val),
                (ghSecretsConfig.TogetherKey, val => AzureVaultContext.TogetherKey = val, val => AzureVaultContext.TogetherKeyName = val),
                (ghSecretsConfig.GitBookOrgId, val => AzureVaultContext.GitBookOrgId = val, val => AzureVaultContext.GitBookOrgIdName = val),
                (ghSecretsConfig.GitBookKey, val => AzureVaultContext.GitBookKey = val, val => AzureVaultContext.GitBookKeyName = val),
                (ghSecretsConfig.SelmerelBotAppKey, val => AzureVaultContext.SelmerelBotAppKey = val, val => AzureVaultContext.SelmerelBotAppKeyName = val),
                (ghSecretsConfig.SelmerelBotAppSecret, val => AzureVaultContext.SelmerelBotSecretKey = val, val => AzureVaultContext.SelmerelBotAppSecretName = val),
                (ghSecretsConfig.SelmerelBotWebChatSecret, val => AzureVaultContext.SelmerelBotWebChatSecretKey = val, val => AzureVaultContext.SelmerelBotWebChatSecretName = val)
            };

            var tasks = secretMappings
                .Where(m => !string.IsNullOrWhiteSpace(m.Item1))
                .Select(async m =>
                {
                    try
                    {
                        var secret = await secretClient.GetSecretAsync(m.Item1);
                        m.Item2(secret.Value.Value);
                        // The name is recorded only after the value has been stored, so a set name
                        // implies that its value was loaded.
                        m.Item3(m.Item1);
                    }
                    catch
                    {
                        Console.WriteLine($@"Warning: Could not retrieve secret '{m.Item1}' from Azure Key Vault.");
                    }
                });

            await Task.WhenAll(tasks);
        }
    }
}
