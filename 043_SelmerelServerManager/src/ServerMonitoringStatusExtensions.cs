using Selmerel.Core;

namespace Selmerel.ServerManager
{
    internal static class ServerMonitoringStatusExtensions
    {
        /// <summary>
        /// Text shown for a server's status in the server explorer: the status's localized
        /// description, else its name.
        /// </summary>
        public static string GetMessage(this ServerMonitoringStatus status)
        {
            return EnumProcessor.GetDescription(status);
        }
    }
}
