/*
 * Startup logging routed by RunAsService: messages go to the event log writer when running as a
 * service, otherwise to the console with a time prefix.
 */
using Selmerel.Core;
using Selmerel.Services;
using System;

namespace Selmerel.ApiFramework
{
    public static class StartUpHelper
    {
        /// <summary>
        /// Read from AppConfig on every call, so it reflects the current setting.
        /// </summary>
        public static bool RunAsService => AppInitializer.AppConfig.RunAsService;

        public static void LogInfo(string message)
        {
            Log(message, System.Diagnostics.EventLogEntryType.Information);
        }

        public static void LogError(string message)
        {
            Log(message, System.Diagnostics.EventLogEntryType.Error);
        }

        public static void LogError(Exception exception)
        {
            Log(exception.ToString(), System.Diagnostics.EventLogEntryType.Error);
        }

        public static void Log(string message, System.Diagnostics.EventLogEntryType type)
        {
            if (RunAsService)
            {
                JaldaLinContext.EventLogWriter.Write(message, type);
            }
            else
            {
                // Example output: "14:05:09 Error: message text".
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} {type}: {message}");
            }
        }
    }
}
