/*
 * Runs a built web host as a Windows service through TransferServerWebHostService, then calls
 * RunAsService on the same host once ServiceBase.Run returns after the service stops.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;

namespace Selmerel.ApiFramework
{
    public static class WebHostServiceExtensions
    {
        public static void RunAsTransferServerWebHostService(this IWebHost host)
        {
            System.ServiceProcess.ServiceBase.Run(new TransferServerWebHostService(host));
            host.RunAsService();
        }
    }
}
