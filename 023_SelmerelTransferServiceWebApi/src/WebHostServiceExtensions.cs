/*
 * Runs the built web host as a Windows service through the hosting RunAsService extension.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.TransferServiceWebApi
{
    public static class WebHostServiceExtensions
    {
        public static void RunAsTransferServerWebHostService(this IWebHost host)
        {
            host.RunAsService();
        }
    }
}
