/*
 * Holds shared multitenancy names, limits and paths, and derives the landlord server address from
 * the running context. ServerUri reads the server's connection environment when the process is a
 * server and the client's otherwise. Any environment not listed falls back to a localhost address,
 * and its port depends on whether the monolith server runs. SystemPath feeds both path members, so
 * its value at the moment each one is read or initialized decides the result.
 */
using Newtonsoft.Json.Linq;
using static Selmerel.DataContracts.ServerConstants;
using System.IO;

namespace Selmerel.Core.Multitenancy
{
    public static class MultiTenancyConstants
    {
        public const string TenantName = nameof(TenantName);
        public const string MultiTenantConfigFileName = "MultitenantConfig.xml";
        public const string StrDefault = "default";
        public const string StrDead = "Dead";
        public const string StrAlive = "Alive";
        /// <summary>
        /// Default per-worker tenant limit, used as the starting value of both
        /// MultitenantConfig.WorkerTenantLimit and WorkerInfo.WorkerTenantLimit.
        /// </summary>
        public const int TenantLimit = 1;
        

        public static long PortsForDebug => JaldaLinContext.RunMonolithServer ? 9264 : 9092;

        public static string ServerUri => JaldaLinContext.IsServer 
                ? JaldaLinContext.ServerConnectionEnvironment switch
                {
                    ConnectionEnvironment.UAT => "https://qa-landlord.tenants.example",
                    ConnectionEnvironment.PlayTest => "http://203.0.113.10",
                    ConnectionEnvironment.Staging => "https://staging-landlord.tenants.example",
                    ConnectionEnvironment.Production => "https://landlord.tenants.example",
                    _ => $"https://localhost:{PortsForDebug}"
                }
                : JaldaLinContext.Client.ConnectionEnvironment switch
                {
                    ConnectionEnvironment.UAT => "https://qa-landlord.tenants.example",
                    ConnectionEnvironment.PlayTest => "http://203.0.113.10",
                    ConnectionEnvironment.Staging => "https://staging-landlord.tenants.example",
                    ConnectionEnvironment.Production => "https://landlord.tenants.example",
                    _ => $"https://localhost:{PortsForDebug}"
                };

        /// <summary>
        /// Recomputed on every read, so it follows any later assignment to SystemPath.
        /// </summary>
        public static string MultitenantConfigFilePath => FilePath.Combine(SystemPath, MultiTenantConfigFileName);

        public static string StrSelmerelDefault = "SelmerelDefault";
        public static string StrMultiTenantDbSchema = "multitenancy";
        public static string SystemPath { get; set; } = $"C:\\ProgramData\\Selmerel Software\\{Selmerel.DataContracts.ServerConstants.ServiceName}";
        /// <summary>
        /// Computed once during static initialization, after SystemPath because static initializers
        /// run in declaration order. Later changes to SystemPath do not update it unless this
        /// property is set as well.
        /// </summary>
        public static string ServerDirectory { get; set; } = Path.Combine(SystemPath, "TenantClusters");
    }
}
