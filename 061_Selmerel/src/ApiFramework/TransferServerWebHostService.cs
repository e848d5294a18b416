/*
 * Runs an IWebHost as a Windows service through WebHostService; start and stop behaviour all come
 * from the base class.
 */
using Selmerel.DataContracts.Server.Multitenancy;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Selmerel.ApiFramework;

public class TransferServerWebHostService : WebHostService
{
    public TransferServerWebHostService(IWebHost host) : base(host)
    {
    }
}
