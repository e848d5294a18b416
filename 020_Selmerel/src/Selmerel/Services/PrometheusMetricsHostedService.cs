/*
 * Starts and stops a Prometheus metric server on the given port together with the host, as a
 * hosted service.
 */
using Microsoft.Extensions.Hosting;
using Prometheus;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Services
{
    public class PrometheusMetricsHostedService : IHostedService
    {
        private readonly KestrelMetricServer _metricServer;

        public PrometheusMetricsHostedService(int port)
        {
            // The server is only created here; it begins listening when StartAsync calls Start.
            _metricServer = new KestrelMetricServer(port);
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _metricServer.Start();
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _metricServer.Stop();
            return Task.CompletedTask;
        }
    }
}
