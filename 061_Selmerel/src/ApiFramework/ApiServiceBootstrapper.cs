/*
 * Builds the web host for an API service on top of CloudAppBootstrapper. The base Bootstrap calls
 * LoadConfiguration first, which adds a base path and, in service mode, creates the common init
 * directory. It then calls CreateHostBuilder, which picks the port, checks that the port is free,
 * and sets Kestrel to listen on every IPv4 address. HTTPS is turned on with a certificate from
 * configuration only when AppConfig.Https is set. Port choice and service mode come from
 * AppInitializer.AppConfig and the initializer's arguments, so AppInitializer must be set up
 * before these run.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ApiFramework;

/// <summary>
/// TStartup is handed to UseStartup, so its ConfigureServices and Configure shape the request
/// pipeline of the host built here.
/// </summary>
public abstract class ApiServiceBootstrapper<TStartup> : CloudAppBootstrapper
    where TStartup : ApiServicesConfigurator
{
    /// <summary>
    /// Kept so that the program arguments can decide service mode, both when loading configuration
    /// and when locating the certificate.
    /// </summary>
    private CloudServiceInitializer _initializer;

    private int _port;

    private int _httpsPort;

    /// <summary>
    /// port serves plain HTTP; httpsPort, when not 0, is the port used instead when the
    /// configuration asks for HTTPS.
    /// </summary>
    protected ApiServiceBootstrapper(CloudServiceInitializer initializer, int port, int httpsPort = 0) : base(initializer)
    {
        _initializer = initializer;
        _port = port;
        _httpsPort = httpsPort;
    }

    public abstract string GetServerStartUrl();

    protected override IHostBuilder CreateHostBuilder(string[] args, IConfiguration configuration)
    {
        var appConfig = AppInitializer.AppConfig;

        // The port is resolved once, so the same value is published, tested and listened on.
        int port = GetPort();

        if (JaldaLinContext.ServerConnectPropertiesGeneral != null)
        {
            // Writes the chosen port back to the shared general server properties, so later
            // readers see the port actually in use.
            JaldaLinContext.ServerConnectPropertiesGeneral.Port = port;
        }

        // Startup stops here, before any host is built. On Windows the failure goes to the startup
        // log; elsewhere it goes to the console. Both paths throw AddressAlreadyInUse.
        if (!IsPortAvailable(port))
        {
            if (JaldaLinContext.IsWindows)
            {
                StartUpHelper.LogError($"Port {port} is already in use. Please check the configuration.");
                throw new SocketException((int)SocketError.AddressAlreadyInUse);
            }
            Console.WriteLine($"Failed to start {ServerConstants.ServiceName}. Port {port} is already in use.");
            throw new SocketException((int)SocketError.AddressAlreadyInUse);
        }

        // Used only in the health URL logged below. The listener itself switches to TLS in
        // ConfigureListenOptions.
        string scheme = appConfig.Https ? "https" : "http";

        var hostBuilder = base
            .CreateHostBuilder(args, configuration)
            .ConfigureLogging(logging =>
            {

                if (JaldaLinContext.IsCurrentlyRunningOnCloud)
                {
                    logging.AddApplicationInsights();
                }
            })
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder.ConfigureKestrel(options =>
                {
                    options.Listen(IPAddress.Any, port, listenOptions =>
                    {
                        // This lambda runs when Kestrel applies its options, not while the builder
                        // is assembled.
                        ConfigureListenOptions(configuration, appConfig, listenOptions);
                    });

                    // Null removes Kestrel's request body size limit for this server.
                    options.Limits.MaxRequestBodySize = null;
                });

                webBuilder.UseStartup<TStartup>();
            });

        StartUpHelper.LogInfo($"Starting service {JaldaLinContext.ProductType}. HealthInfo: " +
                              $"{scheme}://localhost:{port}/{GetServerStartUrl()}");
        return hostBuilder;
    }

    /// <summary>
    /// Binds a throwaway TCP socket on all IPv4 addresses. A successful bind means the port is
    /// free, and disposing the socket releases it again for Kestrel. Any SocketException from
    /// creating or binding the socket counts as "in use".
    /// </summary>
    private static bool IsPortAvailable(int port)
    {
        try
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Bind(new IPEndPoint(IPAddress.Any, port));
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }

    private void ConfigureListenOptions(IConfiguration configuration, AppConfig appConfig, ListenOptions listenOptions)
    {
        // With plain HTTP the listen options stay untouched and no certificate is loaded.
        if (!appConfig.Https)
        {
            return;
        }

        var certificate = BuildCertificate(configuration, IsService(_initializer.Args, appConfig));
        listenOptions.UseHttps(certificate);
    }

    protected virtual int GetPort()
    {
        // Examples: Https true with _httpsPort 5001 gives 5001. Https true with _httpsPort 0 falls
        // back to _port. Https false always gives _port.
        return AppInitializer.AppConfig.Https && _httpsPort != 0 ? _httpsPort : _port;
    }

    protected override IConfiguration LoadConfiguration()
    {
        var baseConfig = base.LoadConfiguration();

        var appConfig = AppInitializer.AppConfig;

        // Service mode decides both the base path and whether the init directory is created.
        var isService = IsService(_initializer.Args, appConfig);

        string rootPath = GetRootPath(isService);

        if (isService)
        {
            string initDirPath = Common.GetCommonInitDirectory();
            // Only service mode prepares the common init directory, and it is created only when it
            // is missing.
            if (!FilePath.DirectoryExists(initDirPath))
            {
                FilePath.CreateDirectory(initDirPath);
            }
        }

        // Wraps the base configuration with rootPath as its base path. No extra sources are added
        // here.
        var config = new ConfigurationBuilder()
            .SetBasePath(rootPath ?? throw new ArgumentNullException("basePath"))
            .AddConfiguration(baseConfig)
            .Build();
        
        return config;
    }

    private static string GetRootPath(bool isService)
    {
        // A service resolves paths next to its executable; an interactive run uses the current
        // working directory.
        string rootPath = isService ?
            Path.GetDirectoryName(Environment.ProcessPath!) :
            Directory.GetCurrentDirectory();
        
        if (rootPath == null)
        {
            throw new ArgumentNullException(nameof(rootPath));
        }

        return rootPath;
    }

    private static X509Certificate2 BuildCertificate(IConfiguration config, bool isService)
    {
        var certificateSettings = ConfigLoader.LoadCertificateSettings(config);
        
        var (certName, certPassword) = certificateSettings;

        // In service mode the name is joined to the executable's directory: for example, an
        // executable under /opt/app with certName api.pfx gives /opt/app/api.pfx. Otherwise
        // certName is used as given, relative to the current directory.
        string certPath = isService ?
            $"{Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileName)}" +
            $"{FilePath.DirectorySeparatorChar}{certName}" :
            certName;

        // The configured password is put into E and read back through Value for the certificate
        // constructor.
        var encryptedPassword = new EncryptedString { E = certPassword };

        X509Certificate2 certificate;
        
        try
        {
            certificate = new X509Certificate2(
            certPath, encryptedPassword.Value, X509KeyStorageFlags.UserKeySet);
        }
        catch (Exception ex)
        {
            // Any load failure, such as a missing file or a wrong password, is printed to the
            // console and rethrown with the original exception kept as the inner exception.
            var message = "SSL certificate settings in 'certificateSettings.json' file are invalid " +
                                  $"please re-check the file. Exception detail: " + ex.Message;
            Console.WriteLine(message);
            throw new Exception(message, ex);
        }

        return certificate;
    }

    /// <summary>
    /// Uses the ServerProperties instance created by the base constructor.
    /// </summary>
    protected int? GetCorrectPortNumber(ProgramArguments args) => GetCorrectPortNumber(args, ServerProperties);

    /// <summary>
    /// The PORT argument wins; otherwise the port of the general server properties, loaded from
    /// the tenant database. 0 counts as no port.
    /// </summary>
    internal static int? GetCorrectPortNumber(ProgramArguments args, ServerPropertiesBootstrap serverProperties)
    {
        // Traces: PORT "8080" gives 8080. PORT "abc" fails TryParse, stores 0 as
        // SuppliedPortNumber, and falls back to the general properties. With no PORT argument the
        // general port is used. A result of 0 or null becomes null.
        int port = 0;

        bool isPortNumberFromArgsArgs = false;
        var portProprSelmerelConfigg = args["PORT"];
        if (portProprSelmerelConfigg != null && !string.IsNullOrWhiteSpace(portProprSelmerelConfigg.Value)) 
        {
            isPortNumberFromArgsArgs = Int32.TryParse(portProprSelmerelConfigg.Value, out port);
            serverProperties.SuppliedPortNumber = port;
        }

        // Runs on every call, after any supplied port has been recorded, and fills the general
        // properties that the fallback below reads.
        serverProperties.LoadServerPropertiesGeneral(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        var portNumber = isPortNumberFromArgsArgs ? port : JaldaLinContext.ServerConnectPropertiesGeneral?.Port;

        // 0 is mapped to null, so callers see "no port" rather than port 0.
        return portNumber is 0 ? null : portNumber;
    }
}
