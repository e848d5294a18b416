/*
 * Holds server names, ports and defaults. Expression-bodied properties such as InprocServerName
 * are evaluated on every access. ServiceName, the port numbers and ProductServiceType are writable
 * static fields that can be reassigned at runtime.
 */
using System;
using Selmerel.Core;
using Selmerel.Scheduler;

namespace Selmerel.Transfer.Server
{
    public static class ServerConstants
    {
        public const int ConnectionDefaultTimeout = 100;
        
        private const string Local = nameof(Local);
        /// <summary>
        /// For a machine named BUILD01, this yields "Dev_BUILD01".
        /// </summary>
        public static string InprocServerName => $"Dev_{Environment.MachineName}";
        public static string AdmServiceName => "Adm";

        public static string DbAgentServiceName => "DbAgent";
        
        /// <summary>
        /// Holds name of the development service running in a command line app.
        /// </summary>
        public static string ServiceName = "Selmerel Integration Server 10";

        public static int ServiceDefaultPortNumber = 9262;
        public static int ServiceDefaultPortNumberDataServices = 9263;

        public static ProductServiceType ProductServiceType = ProductServiceType.IntegrationServer;

        public static readonly string LocalServerName = "Local";
    }
}
