// Stand-in for WebHostWindowsServiceExtensions of Microsoft.AspNetCore.Hosting.WindowsServices (no registry here
// serves it): on Windows the host runs as a service; elsewhere no service control manager exists and the host runs
// as a plain host until it is shut down.
using System.ServiceProcess;
using Microsoft.AspNetCore.Hosting.WindowsServices;

namespace Microsoft.AspNetCore.Hosting
{
    public static class WebHostWindowsServiceExtensions
    {
        /// <summary>
        /// Blocks until the service, or the plain host, stops.
        /// </summary>
        public static void RunAsService(this IWebHost host)
        {
            if (OperatingSystem.IsWindows())
            {
                ServiceBase.Run(new WebHostService(host));
            }
            else
            {
                host.Run();
            }
        }
    }
}
