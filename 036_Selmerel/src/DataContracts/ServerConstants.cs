/*
 * Holds process-wide server settings as statics: file names, the service name, default ports and
 * endpoint addresses chosen by connection environment from JaldaLinContext. The listener port and
 * listener address follow the server's environment when the process is a server and the client's
 * otherwise. The AI address and both gRPC settings always follow the client's. The AI proxy
 * address checks debug mode first, then decides on-premises deployments by runtime environment
 * name, and only then uses the connection environment.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class ServerConstants
{
    /// <summary>
    /// These are public static fields, not constants, so an assignment anywhere changes them for
    /// the whole process.
    /// </summary>
    public static string ServerDbInfoFileName = "ServerDbInfo.xml";
    public static string ServerConnectPropertiesGeneralFileName = "ServerConnectPropertiesGeneral.xml";
    public static string ServiceName = "Selmerel Integration Server 11.2";

    public static int ServiceDefaultPortNumberDataServices = 9265;
    /// <summary>
    /// Null until the setter runs; once set, it replaces the default of every named environment.
    /// </summary>
    private static int? _serviceDefaultPortNumber = null;

    public static int ListenerServiceDefaultPortNumber
    {
        get
        {
            // With no override, Production gives 443, PlayTest 80 and Local 9264; after setting
            // 8080 each of those gives 8080, but an environment not listed still gives 9264
            // because the fallback arm ignores the override.
            return JaldaLinContext.IsServer ? (JaldaLinContext.ServerConnectionEnvironment switch
            {
                ConnectionEnvironment.UAT => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.Staging => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.PlayTest => _serviceDefaultPortNumber ?? 80,
                ConnectionEnvironment.Production => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.Local => _serviceDefaultPortNumber ?? 9264,
                _ => 9264
            }) : (JaldaLinContext.Client.ConnectionEnvironment switch
            {
                ConnectionEnvironment.UAT => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.Staging => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.PlayTest => _serviceDefaultPortNumber ?? 80,
                ConnectionEnvironment.Production => _serviceDefaultPortNumber ?? 443,
                ConnectionEnvironment.Local => _serviceDefaultPortNumber ?? 9264,
                _ => 9264
            });
        }

        set { _serviceDefaultPortNumber = value; }
    }

    public static string ListenerServiceUri
    {
        get
        {
            // There is no override and no Local arm here; Local and any unlisted environment fall
            // through to the localhost address.
            return (JaldaLinContext.IsServer ? JaldaLinContext.ServerConnectionEnvironment : JaldaLinContext.Client.ConnectionEnvironment) switch
            {
                ConnectionEnvironment.UAT => "https://qa-server.cloud.example",
                ConnectionEnvironment.PlayTest => "http://203.0.113.10",
                ConnectionEnvironment.Staging => "https://staging-server.cloud.example",
                ConnectionEnvironment.Production => "https://server.cloud.example",
                _ => "https://localhost",
            };
        }
    }

    public static string AiServiceUri
    {
        // Unlike the listener settings, this reads the client's environment even when the process
        // is a server.
        get => JaldaLinContext.Client.ConnectionEnvironment switch
        {
            ConnectionEnvironment.UAT => "https://qa-grpc.cloud.example",
            ConnectionEnvironment.PlayTest => "http://203.0.113.20",
            ConnectionEnvironment.Staging => "https://staging-grpc.cloud.example",
            ConnectionEnvironment.Production => "https://grpc.cloud.example",
            _ => "https://localhost",
        };
    }

    public const int ConnectionDefaultTimeout = 100;

    /// <summary>
    /// Returns bare host names or addresses without a scheme; Local and unlisted environments use
    /// ServerNameResolver.ServerName, resolved anew on each read.
    /// </summary>
    public static string GrpcServiceUri => JaldaLinContext.Client.ConnectionEnvironment switch
    {
        ConnectionEnvironment.UAT => "qa-grpc2.cloud.example",
        ConnectionEnvironment.PlayTest => "203.0.113.20",
        ConnectionEnvironment.Staging => "staging-grpc2.cloud.example",
        ConnectionEnvironment.Production => "203.0.113.30",
        _ => ServerNameResolver.ServerName,
    };

    /// <summary>
    /// UAT and Staging use 443; Production, PlayTest and every other environment use 9090.
    /// </summary>
    public static int GrpcServicePortNumber => JaldaLinContext.Client.ConnectionEnvironment switch
    {
        ConnectionEnvironment.UAT => 443,
        ConnectionEnvironment.PlayTest => 9090,
        ConnectionEnvironment.Staging => 443,
        ConnectionEnvironment.Production => 9090,
        _ => 9090,
    };

    public static ProductServiceType ProductServiceType = ProductServiceType.IntegrationServer;
    public static string AiProxyServiceUri
    {
        get
        {
            // Debug mode takes precedence over every other setting, cloud or not.
            if (JaldaLinContext.IsDebug)
                return "https://localhost:9094";

            if (!JaldaLinContext.IsCloudDeployment)
            {
                // Outside cloud deployments only the runtime environment name decides, compared
                // without case, so "Production" and "PRODUCTION" both match; any other name gets
                // the on-premises proxy.
                if (JaldaLinContext.AppRuntimeEnvironment.Equals("production", StringComparison.OrdinalIgnoreCase))
                {
                    return "https://api-proxy.cloud.example";
                }
                return "https://on-premises-api-proxy.cloud.example";
            }
            
            // Makes the same server-versus-client choice as the listener settings.
            var connectionEnvironment = JaldaLinContext.IsServer
                ? JaldaLinContext.ServerConnectionEnvironment
                : JaldaLinContext.Client.ConnectionEnvironment;

            // connection environment is only available in case of cloud only
            return connectionEnvironment switch
            {
                ConnectionEnvironment.Production => "https://api-proxy.cloud.example",
                ConnectionEnvironment.UAT => "https://qa-api-proxy.cloud.example",
                ConnectionEnvironment.PlayTest => "http://203.0.113.40",
                ConnectionEnvironment.Staging => "https://staging-api-proxy.cloud.example",
                ConnectionEnvironment.Local => "https://localhost:9094",
                _ => "https://api-proxy.cloud.example",
            };
        }
    }

    public static readonly string LocalServerName = "Local";

    public static string InprocServerName
    {
        get
        {
            // Recomputed from the machine name on each read, e.g. machine BUILD01 gives
            // Dev_BUILD01.
            return "Dev_" + Environment.MachineName;
        }
    }

    public static string AdmServiceName => "Adm";
    public static string DbAgentServiceName => "DbAgent";
}
