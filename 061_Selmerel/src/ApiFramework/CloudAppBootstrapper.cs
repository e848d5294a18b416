/*
 * Runs the startup sequence shared by cloud-hosted apps and leaves host details to subclasses.
 * Bootstrap(string[]) loads service assemblies, runs PreconfigureSetup, loads and applies
 * configuration, creates the host builder, then calls Bootstrap(IHostBuilder). That second step
 * registers the multi-tenant transfer server components, builds the host, passes its services to
 * the initializer and starts the transfer server on a background task. The returned host is built
 * but not yet run. When the transfer server reports its shutdown as complete, the process exits
 * with code 0.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework;

public abstract class CloudAppBootstrapper
{
    private AppInitializer _appInitializer;

    protected CloudAppBootstrapper(AppInitializer appInitializer)
    {
        _appInitializer = appInitializer;
        ServerProperties = new ServerPropertiesBootstrap();
    }

    protected ServerPropertiesBootstrap ServerProperties { get; }

    public IHost Bootstrap(string[] args)
    {
        ServiceAssemblyLoader.Initialize();

        StartUpHelper.LogInfo("Starting Server");

        _appInitializer.PreconfigureSetup();

        StartUpHelper.LogInfo("Preconfigure Setup Completed");

        // Configuration is loaded after PreconfigureSetup and handed to Setup before the host
        // builder is created, so overrides of CreateHostBuilder run after Setup.
        var config = LoadConfiguration();

        _appInitializer.Setup(config);

        StartUpHelper.LogInfo("Configuration Setup Completed");

        var hostBuilder = CreateHostBuilder(args, config);

        StartUpHelper.LogInfo("Host Builder Created");

        var host = Bootstrap(hostBuilder);

        StartUpHelper.LogInfo($"Server Connection Environment: {JaldaLinContext.ServerConnectionEnvironment}");

        return host;
    }

    protected virtual IHostBuilder CreateHostBuilder(string[] args, IConfiguration configuration) =>
        Host.CreateDefaultBuilder(args)
            .ConfigureAppConfiguration((_, config) =>
            {
                config.AddConfiguration(configuration);
            });

    protected virtual IHost Bootstrap(IHostBuilder hostBuilder, MultiTenantServerComponentGroup componentGroup = null)
    {
        // Without an explicit group, the group for the current product type is used.
        componentGroup ??= MultiTenantServerComponentGroups.GetGroup(JaldaLinContext.ProductType);

        var bootstrap = new TransferServerBootstrap(componentGroup, AppInitializer.AppConfig);

        StartUpHelper.LogInfo("Transfer server initialization started");

        // Filled inside the ConfigureServices callback, which runs during Build, so the value is
        // set before the background task below uses it.
        IReadOnlyList<Type> componentTypes = null;

        hostBuilder.ConfigureServices((_, services) =>
        {
            StartUpHelper.LogInfo("Configuring multi-tenant server components");
            componentTypes = bootstrap.ConfigureMultiTenantServerComponents(services);
            StartUpHelper.LogInfo("Multi-tenant server components configured");
            bootstrap.ShutdownCompleted += Bootstrap_ShutdownCompleted;
        });

        StartUpHelper.LogInfo("Building host");

        var host = hostBuilder.Build();

        StartUpHelper.LogInfo("Host built");

        // The initializer receives the built service provider before the transfer server starts.
        _appInitializer.SetupServices(host.Services);

        // Started in the background and not awaited, so Bootstrap returns the host while the
        // transfer server is still initializing. A startup exception is logged and rethrown into
        // that unawaited task.
        _ = Task.Run(() =>
        {
            try
            {
                bootstrap.Initialize();

                StartUpHelper.LogInfo("Transfer server initialized");

                bootstrap.Start(host.Services, componentTypes);
            }
            catch (Exception ex)
            {
                StartUpHelper.LogError("Server startup failed: " + ex.Message);
                throw;
            }
        });

        return host;
    }

    protected virtual IConfiguration LoadConfiguration()
    {
        return AppInitializer.Configuration;
    }

    /// <summary>
    /// Any completed transfer server shutdown ends the whole process with exit code 0.
    /// </summary>
    private static void Bootstrap_ShutdownCompleted(object sender, EventArgs e)
    {
        Environment.Exit(0);
    }

    /// <summary>
    /// The EXE argument says whether the app runs as a desktop app: "true" gives false (not a
    /// service) and "false" gives true. A missing, blank or unparseable value falls back to
    /// AppConfig.RunAsService.
    /// </summary>
    public static bool IsService(ProgramArguments args, AppConfig appConfig)
    {
        ProgramOption option = args["EXE"];
        if (option is null ||
            string.IsNullOrWhiteSpace(option.Value))
        {
            return appConfig.RunAsService;
        }

        if (bool.TryParse(option.Value, out var isDesktop))
        {
            return !isDesktop;
        }

        return appConfig.RunAsService;
    }
}
