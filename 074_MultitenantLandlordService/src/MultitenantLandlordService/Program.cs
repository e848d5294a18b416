/*
 * Entry point: parses arguments and marks the process as the landlord server type in both global
 * contexts. It then builds the host on HTTP port 9092 with the landlord configurator and
 * initializer, flags readiness and blocks running the host.
 */
using Selmerel.Transfer.Server;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Services;
using ServerConstants = Selmerel.Transfer.Server.ServerConstants;
using Microsoft.Extensions.Hosting;

namespace MultitenantLandlordService;

public class Program
{
    public const string ServiceName = "Selmerel Multitenant Landlord Service";

    public static void Main(string[] args)
    {
        var programArguments = new ProgramArguments(args);
        // Both contexts are set before the host is built, so anything reading them during
        // bootstrapping already sees the landlord type.
        JaldaLinContext.ProductServiceType = ProductServiceType.LandlordServer;
        ServerConstants.ProductServiceType = ProductServiceType.LandlordServer;

        var host = new LandlordBootstrapper<LandlordServiceConfigurator>(
                new LandlordServiceInitializer(programArguments, ServiceName), 9092)
            .Bootstrap(args);

        // Readiness is set only after Bootstrap returns and before Run blocks until shutdown.
        JaldaLinContext.IsReady = true;
        host.Run();
    }
}
