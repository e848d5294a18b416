/*
 * Starts the TransferService web listener. It builds configuration from appsettings.json,
 * environment variables and optional certificate settings files, then replaces the shared managers
 * in JaldaLinContext and records the tenant database. Next it picks a port and runs Kestrel over
 * HTTPS with a certificate named in configuration, either as a Windows service or as a console
 * process. The static isService flag is shared state: CheckStandalone and debug mode clear it, and
 * it decides the base path, the content root, where the certificate is looked up and how Windows
 * hosts, so CheckStandalone must run before StartWebListener. A separate AssemblyResolve handler
 * finds missing assemblies next to the executing assembly or in the plugin directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.Events;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using static Selmerel.Localization.Localizable;
using Common = Selmerel.Core.Common;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ApiFramework
{
    public partial class TransferServiceProgram
    {
        private const string AspNetCore_Environment = "ASPNETCORE_ENVIRONMENT";
        private const string certificatesetSettings = "certificateSettings";
        private const string dotJson = ".json";
        private const string fileName = "fileName";
        private const string password = "password";
        private const string configFileName = "appsettings.json";
        /// <summary>
        /// Set by StartWebListener and read by both host builders as the content root.
        /// </summary>
        public static string pathToContentRoot = "";
        public static bool isService = true; // Set to false for debugging
        /// <summary>
        /// Maps a file name to its loaded assembly. Only loads from the plugin directory are
        /// cached.
        /// </summary>
        private static readonly Dictionary<string, Assembly> alreadyLoaded = new Dictionary<string, Assembly>();

        /// <summary>
        /// Serialises resolves so that the check and the add on alreadyLoaded cannot interleave
        /// across threads.
        /// </summary>
        private static readonly object _Locker = new object();

        public static void SetupAssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
        }

        private static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            lock (_Locker)
            {
                var path = Assembly.GetExecutingAssembly().CodeBase;
                path = path.StartsWith("file://") ? path.Substring(8) : path;

                var assemblyLocation = Core.FilePath.GetDirectoryName(path, true);
                var pluginDirectory = AssemblyLoader.PluginDirectory;
                var assemblyName = args.Name;
                if (assemblyName.Contains(","))
                {
                    assemblyName = assemblyName.Substring(0,
                        assemblyName.IndexOf(",", StringComparison.InvariantCulture));
                }

                // Appends Strings.dll to form the file name looked up in both directories.
                assemblyName += Strings.dll;

                var assemblyLocationPath = Core.FilePath.Combine(assemblyLocation, assemblyName);
                // The application directory wins and is never cached, so each resolve from it
                // calls LoadFrom again.
                if (Core.FilePath.FileExists(assemblyLocationPath))
                {
                    return Assembly.LoadFrom(assemblyLocationPath);
                }

                assemblyLocationPath = Core.FilePath.Combine(pluginDirectory, assemblyName);
                // The cache is consulted only after the application directory misses.
                if (alreadyLoaded.ContainsKey(assemblyName))
                {
                    return alreadyLoaded[assemblyName];
                }

                if (Core.FilePath.FileExists(assemblyLocationPath))
                {
                    var assembly = Assembly.LoadFrom(assemblyLocationPath);
                    alreadyLoaded[assemblyName] = assembly;
                    return assembly;
                }

                // Returning null tells the runtime this handler could not supply the assembly.
                return null;
            }
        }

        /// <summary>
        /// Replaces every shared manager in JaldaLinContext, so it must run before anything
        /// reads them.
        /// </summary>
        private static void SetupJaldaLinContext(ProductType productType)
        {
            JaldaLinContext.ProductType = productType;
            JaldaLinContext.EventManager = new EventManager();
            JaldaLinContext.Functions = new FunctionManager();
            JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
            JaldaLinContext.FSProviders = new FSProviderManager();
            JaldaLinContext.Client.AdmClientModelCache = new AdemClientModelInfoCache();
            JaldaLinContext.AdmRemotingProxyFactory = new AdmRemotingProxyFactory();
            // The flag is true for every product except MonolithServer, TransferForServer and
            // EnterpriseServer, so it is true for TransferService.
            JaldaLinContext.Client.Servers = new ServerApis(
                !(productType is ProductType.MonolithServer or ProductType.TransferForServer or ProductType.EnterpriseServer),
                30000);
        }

        public static void StartWebListener<T>(int? defaultPort, ProgramArguments args) where T : class
        {
            // appsettings.json is required, so Build throws if it is missing.
            var commonSettings = new ConfigurationBuilder().AddJsonFile(configFileName).Build();

            // Later sources override earlier ones. Environment variables override appsettings, the
            // certificate files override both, and the environment-specific certificate file has
            // the last word. Both certificate files are optional and reload on change.
            var config = new ConfigurationBuilder()
                .SetBasePath(isService
                    ? Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName)
                    : Directory.GetCurrentDirectory())
                .AddConfiguration(commonSettings)
                .AddEnvironmentVariables()
                .AddJsonFile("certificateSettings.json", true, true)
                .AddJsonFile(
                    "certificateSettings." + DeploymentConfiguration.GetAspNetCoreEnvironment() + dotJson, true,
                    true)
                .Build();

            // Debug builds always run as a console process, and this must be decided before the
            // content root is chosen below.
            if (JaldaLinContext.IsDebug)
            {
                isService = false;
            }

            // Console mode uses the current directory. Service mode uses the common init directory
            // and creates it if it is absent.
            pathToContentRoot = FilePath.GetCurrentDirectory();
            if (isService)
            {
                pathToContentRoot = Common.GetCommonInitDirectory();

                if (!FilePath.DirectoryExists(pathToContentRoot))
                {
                    FilePath.CreateDirectory(pathToContentRoot);
                }
            }

            // Must come before ConfigLoader and anything else that reads the JaldaLinContext
            // managers.
            SetupJaldaLinContext(ProductType.TransferService);

            var db = ConfigLoader.LoadDatabaseInfo(config);

            // Replaces any earlier config. AKeyMultiTenantRepository reads TenantDbInfo from here.
            JaldaLinContext.MultitenantConfig = new MultitenantConfig
            {
                TenantDbInfo = db,
            };

            // An explicit port skips the lookup from arguments and server properties.
            if (defaultPort == null)
            {
                var parsedArgs = args;

                defaultPort = ApiServiceBootstrapper<ApiServicesConfigurator>.GetCorrectPortNumber(parsedArgs, new ServerPropertiesBootstrap());
            }

            // Linux always runs in the foreground, whatever isService says.
            if (JaldaLinContext.IsLinux)
            {
                RunLinuxHost<T>(defaultPort.Value, config);
            }
            else
            {
                RunWindowsHost<T>(defaultPort.Value, config);
            }
        }

        private static void RunLinuxHost<T>(int defaultPort, IConfiguration config) where T : class
        {
            // The certificate is loaded before the host is built, so a bad certificate setting
            // stops startup with an exception.
            var certificate = BuildCertificate(config);

            new WebHostBuilder()
                .UseKestrel(options =>
                {
                    // Zero means "not configured" and selects the default port, as on Windows.
                    options.Listen(System.Net.IPAddress.Any,
                        defaultPort == 0 ? ServerConstants.ListenerServiceDefaultPortNumber : defaultPort, listenOptions =>
                    {
                        listenOptions.UseHttps(certificate);
                    });
                })
                .UseConfiguration(config)
                .UseContentRoot(pathToContentRoot)
                .UseStartup<T>()
                .Build()
                .Run();
        }

        private static void RunWindowsHost<T>(int defaultPort, IConfiguration config) where T : class
        {
            // Zero selects the default listener port, matching the Linux path.
            int port = defaultPort == 0 ? ServerConstants.ListenerServiceDefaultPortNumber : defaultPort;
            var certificate = BuildCertificate(config);

            var webHostBuilder = new WebHostBuilder()
                .UseKestrel((builderContext, options) =>
                {
                    options.Listen(System.Net.IPAddress.Any, port, listenOptions =>
                    {
                        listenOptions.UseHttps(certificate);
                    });

                    // Null removes Kestrel's request body size limit, so request bodies of any
                    // size are accepted.
                    options.Limits.MaxRequestBodySize = null;
                })
                .UseConfiguration(config)
                .UseContentRoot(pathToContentRoot)
                .UseStartup<T>();

            // Service mode hands the host to the service control manager through
            // RunAsTransferServerWebHostService.
            if (isService)
            {
                webHostBuilder.Build().RunAsTransferServerWebHostService();
            }
            else
            {
                webHostBuilder.Build().Run();
            }
        }

        public static void CheckStandalone(ProgramArguments args)
        {
            _ = args["EXE"];
            // Only a value that bool.TryParse reads as true, such as "True", switches to console
            // mode. A value such as "1" or "yes" leaves isService unchanged.
            if (GetBooleanParamValue(args, "EXE"))
            {
                isService = false;
            }
        }

        private static bool GetBooleanParamValue(ProgramArguments parsedArgs, string paramName)
        {
            var returnValue = false;

            var option = parsedArgs[paramName];
            // A missing, empty or whitespace value stays false. An unparsable value also ends as
            // false, because TryParse sets its out value to false on failure.
            if (option is {Value: not null} && !string.IsNullOrWhiteSpace(option.Value))
            {
                bool.TryParse(option.Value, out returnValue);
            }

            return returnValue;
        }

        public static X509Certificate2 BuildCertificate(IConfiguration config)
        {
            var certificateConfigs = config.GetSection(certificatesetSettings);
            // In service mode the file name is taken relative to the executable's directory. In
            // console mode it is used as given, so a relative name resolves against the current
            // directory.
            var pathToCertificate = isService
                ? $"{Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName)}{FilePath.DirectorySeparatorChar}{certificateConfigs.GetValue<string>(fileName)}"
                : certificateConfigs.GetValue<string>(fileName);
            var certificatePassword = new EncryptedString
            {
                E = certificateConfigs.GetValue<string>(password)
            };

            X509Certificate2 certificateToUse = null;
            try
            {
                // UserKeySet puts the private key in the current user's key store rather than the
                // machine store.
                certificateToUse = new X509Certificate2(
                    pathToCertificate,
                    certificatePassword.Value,
                    X509KeyStorageFlags.UserKeySet
                );
            }
            catch (Exception e)
            {
                // Any load error is printed to the console and rethrown wrapped, with the original
                // as the inner exception, so startup stops.
                var message = "SSL certificate settings in 'certificateSettings.json' file are invalid please re-check the file. Exception detail: " +
                              e.Message;
                Console.WriteLine(message);
                certificateToUse = null;
                throw new Exception(message, e);
            }

            return certificateToUse;
        }
    }
}
