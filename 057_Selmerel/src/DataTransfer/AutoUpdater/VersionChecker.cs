/*
 * Reports whether the server advertises a client version newer than the version of the running
 * entry assembly.
 */
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.DataTransfer.AutoUpdater
{
    public class VersionChecker
    {
        /// <summary>
        /// Falls back to "1.0.0" when there is no entry assembly or it has no version.
        /// </summary>
        private readonly string _currentVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0";

        public bool CheckServerVersion()
        {
            try
            {
                var assemblyVersion = Version.Parse(_currentVersion);
                var serverVersion = Version.Parse(JaldaLinContext.Client
                    .Servers.Current.ServerInfo.LatestClientVersion);

                return assemblyVersion < serverVersion;
            }
            catch (Exception e)
            {
                // A parse failure or missing server info is logged and treated as no update being
                // available.
                JaldaLinContext.EventLogWriter.Write(e);
                return false;
            }
        }
    }
}
