using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Provides functionality to resolve server name and port information.
/// </summary>
public class ServerNameResolver
{
    /// <summary>
    /// Gets the host name of the server.
    /// </summary>
    public static string ServerName
    {
        get
        {
            return GetHostName();
        }
    }

    /// <summary>
    /// Gets a combination of the machine name and the server port number.
    /// Example: "machineName:1234"
    /// </summary>
    public static string ServerNameWithPort
    {
        get
        {
            // Host and port are each resolved independently on every read.
            return GetHostName() + ":" + GetPort();
        }
    }

    public static string ServerBaseUrlWithTenant
    {
        get
        {
            // The tenant segment is empty when no client is set, leaving a trailing slash.
            return "HTTPS://" + ServerNameWithPort + '/' + JaldaLinContext.Client?.TenantName;
        }
    }

    public static string MachineNameWithPort
    {
        get
        {
            return Environment.MachineName + ":" + ServerPort;
        }
    }

    public static string ServerPort => GetPort();

    /// <summary>
    /// Cloud deployments use the host's own name; elsewhere host:port is built from local settings.
    /// </summary>
    public static string GetResolvedServerName(IServerComponentHost host)
    {
        if (!JaldaLinContext.IsCloudDeployment)
        {
            return ServerNameWithPort;
        }

        return host.Name;
    }

    private static string GetHostName()
    {
        /// Return domain name instead of machine name if app is in cloud. This will ensure
        /// we can connect to the server domain by its name stored in servers.xml file.
        var machineName = JaldaLinContext.IsCloudDeployment
            ? TenantContext.TenantName
            : Environment.MachineName;

        var serverName = JaldaLinContext.Client?.Servers?.Current?.Name;

        try
        {
            // Unless running as ClientFull, the configured server name is parsed as a URI and
            // reduced to its host; a name that is not an absolute URI falls back to the machine or
            // tenant name.
            if (!string.IsNullOrWhiteSpace(serverName) && JaldaLinContext.ProductType != ProductType.ClientFull)
            {
                serverName = new Uri(serverName)?.Host.ToString();
            }
        }
        catch (UriFormatException)
        {
            return machineName!;
        }

        return serverName ?? machineName;
    }

    private static string GetPort()
    {
        // 9264 is the fallback when neither the current server URI nor the general connect
        // properties give a port.
        string port = 9264.ToString();

        var portString = JaldaLinContext.Client?.Servers?.Current?.ServerUri;

        if (!string.IsNullOrWhiteSpace(portString))
        {
            // A URI without an explicit port yields its scheme default, e.g. 443 for https, and
            // then the connect properties are not consulted.
            portString = new Uri(portString)?.Port.ToString();
        }

        var portInt = JaldaLinContext.ServerConnectPropertiesGeneral?.Port;

        portString ??= portInt?.ToString();

        port = portString ?? port;

        return port;
    }
}
