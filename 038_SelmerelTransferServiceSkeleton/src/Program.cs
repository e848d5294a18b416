using Selmerel.Core;
using Selmerel.DataContracts;
using Microsoft.Extensions.Hosting;

namespace Selmerel.TransferServiceSkeleton;

public class Program
{
    public static void Main(string[] args)
    {
        // The service type is set on both static contexts before bootstrapping, since
        // configuration and initialization read it during startup.
        JaldaLinContext.ProductServiceType = ProductServiceType.IntegrationServer;
        ServerConstants.ProductServiceType = ProductServiceType.IntegrationServer;

        var bootstrapper = new MonolithServerBootstrapper<MonolithAppConfigurator>(
            new MonolithServerInitializer(new ProgramArguments(args)),
            ServerConstants.ListenerServiceDefaultPortNumber);
        var host = bootstrapper.Bootstrap(args);
        host.Run();
    }
}
