using System;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

/// <summary>
/// Watches the Python server named in the cluster settings: every half minute it asks the server's
/// health endpoint and reports as a server event when the server stops or starts answering.
/// </summary>
public class PythonServerMonitorComponent : ServerComponentBase
{
    private static readonly HttpClient HttpClient = new() { Timeout = TimeSpan.FromSeconds(10) };

    private bool? _isServerHealthy;

    public PythonServerMonitorComponent(IServerComponentHost host) : base(host)
    {
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.PythonServerMonitor;

    protected override TimeSpan MustPollThreshold { get; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// The Python server has no table to watch, so only MustPollThreshold starts a check.
    /// </summary>
    protected override DateTime TableLastModified => DateTime.MinValue;

    public override bool NeedsRepository => false;

    /// <summary>
    /// A GET of the health endpoint, relative to the Python server's base address, tagged with a new
    /// request id.
    /// </summary>
    public static HttpRequestMessage CreateHealthCheckRequest()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, new Uri(AIServiceConstants.HealthEndpoint, UriKind.Relative));
        request.Headers.Add("X-Request-ID", Guid.NewGuid().ToString());
        return request;
    }

    protected override void Pulse()
    {
        var isHealthy = IsServerHealthy(out var error);

        if (isHealthy == _isServerHealthy)
        {
            return;
        }

        _isServerHealthy = isHealthy;

        if (isHealthy)
        {
            RaiseEvent($"Python server {GetBaseAddress()} is responding.");
        }
        else
        {
            RaiseEvent($"Python server {GetBaseAddress()} is not responding: {error}", ServerEventSeverity.Warning);
        }
    }

    private bool IsServerHealthy(out string error)
    {
        error = null;

        try
        {
            using var request = CreateHealthCheckRequest();
            request.RequestUri = new Uri(GetBaseAddress(), request.RequestUri!);

            using var response = HttpClient.Send(request, HttpCompletionOption.ResponseHeadersRead);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            return false;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or UriFormatException)
        {
            error = ex.Message;
            return false;
        }
    }

    private Uri GetBaseAddress()
    {
        var settings = Host.ClusterSettings;
        var address = settings?.PythonServerIpAddress;
        var port = string.IsNullOrWhiteSpace(settings?.PythonServerPort) ? AIServiceConstants.DefaultPythonServerPort : settings.PythonServerPort;

        return new Uri($"{AIServiceConstants.Http}{address}:{port}");
    }
}
