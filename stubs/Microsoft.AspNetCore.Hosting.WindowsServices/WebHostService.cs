// Stand-in for WebHostService of Microsoft.AspNetCore.Hosting.WindowsServices (no registry here serves it): a
// Windows service that starts the web host when the service starts and stops it when the service stops.
using System.ServiceProcess;

namespace Microsoft.AspNetCore.Hosting.WindowsServices
{
    public class WebHostService : ServiceBase
    {
        private readonly IWebHost _host;

        public WebHostService(IWebHost host)
        {
            _host = host ?? throw new ArgumentNullException(nameof(host));
        }

        protected sealed override void OnStart(string[] args)
        {
            _host.Start();
        }

        protected sealed override void OnStop()
        {
            _host.StopAsync().GetAwaiter().GetResult();
            _host.Dispose();
        }
    }
}
