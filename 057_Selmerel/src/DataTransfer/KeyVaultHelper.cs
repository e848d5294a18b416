/*
 * Static helpers that branch on whether JaldaLinContext runs as server or client: raising info
 * events, reading the ApiConfig, fetching vault secrets and decrypting through EncryptedString.
 * Two pure string helpers derive a customer key name and an environment label from key names.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

public static class KeyVaultHelper
{
    /// <summary>
    /// On cloud deployments the event carries the tenant name, otherwise the machine name; a
    /// missing host, client or current server makes the call a silent no-op because of the
    /// null-conditional operators.
    /// </summary>
    public static void RaiseEvent(string message)
    {
         var evt = new ServerEvent
        {
            Message = message,
            Component = string.Empty,
            Severity = ServerEventSeverity.Info,
            TenantName = JaldaLinContext.IsCloudDeployment ? TenantContext.TenantName : Environment.MachineName
        };

            if (JaldaLinContext.IsServer)
            {
                var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
                host?.RaiseServerEvent(evt);
            }
            else
            {
                JaldaLinContext.Client?.Servers?.Current?.LogEvent(evt);
            }
    }
    
    public static ApiConfig GetApiConfigFromCluster()
    {
        if (JaldaLinContext.IsServer)
        {
            return GetApiConfigFromServer();
        }

        return GetApiConfigFromClient();
    }

    private static ApiConfig GetApiConfigFromServer()
    {
        var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

        return host?.GeneralConfigurations?.ApiConfig;
    }

    private static ApiConfig GetApiConfigFromClient()
    {
        var server = JaldaLinContext.Client.Servers.Current;

        // Prefers the already loaded GeneralConfigurations and loads them only when that yields no
        // ApiConfig.
        return server?.GeneralConfigurations?.ApiConfig ?? server?.LoadGeneralConfigurations()?.ApiConfig;
    }
    
    public static string GetCustomerKeyName(string key, string customerName)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentException("Key cannot be null or empty", nameof(key));
        }

        // Replaces the last hyphen segment: "app-key-dev" with customer "acme" gives "app-key"
        // plus "-acme", that is "app-key-acme"; a key with no hyphen gives just "-acme".
        var hyphenSegments = key.Split('-');
        var keyName = string.Join("-", hyphenSegments.Take(hyphenSegments.Length - 1));
        return keyName + "-" + customerName;
    }

    public static string GetEnvironment(string keyName)
    {
        if (string.IsNullOrWhiteSpace(keyName))
        {
            return "";
        }

        // Contains is case-sensitive, and "prod" is tested first, so a name containing both words
        // yields "Production".
        if (keyName.Contains("prod"))
        {
            return "Production";
        }

        if (keyName.Contains("dev"))
        {
            return "Development";
        }

        return "";
    }

    public static VaultSecretDto GetVaultSecret(AiServiceType context)
    {
        // Secrets come only from a server host, which the cast requires to be a TransferServer; on
        // a client the result is null.
        if (JaldaLinContext.IsServer)
        {
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
            return ((TransferServer)host)?.GetVaultSecret(context);
        }

        return null;
    }

    public static string Decrypt(string value)
    {
        var encryptedString = new EncryptedString()
        {
            E = value
        };

        return encryptedString.Value;
    }
}
