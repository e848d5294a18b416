using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The multitenant landlord service (074) as its README starts it: the built MultitenantLandlordService.dll under
/// `dotnet`, reading the appsettings.production.json beside it (InMemory transport, Redis and PostgreSQL on this
/// machine, which .ci/run starts), on the catalog the integration server builds as it first starts (the README starts
/// the server first), since the service registers itself in the catalog's ServiceInfo table while it starts.
/// </summary>
[TestClass]
public class LandlordServiceTests
{
    // The port the landlord's Program serves on; nothing in its start reads another.
    private const int Port = 9092;
    private static readonly TimeSpan StartTimeout = TimeSpan.FromMinutes(3);

    private static Process _service;
    private static HttpClient _http;
    private static readonly StringBuilder Output = new();

    [ClassInitialize]
    public static void StartService(TestContext _)
    {
        var dll = ServerTests.ProgramDll("MultitenantLandlordService");
        var serviceDir = Path.GetDirectoryName(dll)!;
        Assert.IsTrue(File.Exists(dll), "The landlord service is not built: " + dll);
        try
        {
            using var probe = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            probe.Bind(new IPEndPoint(IPAddress.Any, Port));
        }
        catch (SocketException)
        {
            Assert.Inconclusive($"Port {Port}, the landlord's own, is taken on this machine.");
        }

        ServerTests.StartServerIfNoRepository();

        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = serviceDir,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.ArgumentList.Add(dll);
        start.Environment["ASPNETCORE_ENVIRONMENT"] = "Production";
        _service = Process.Start(start);
        _service.OutputDataReceived += (_, e) => { lock (Output) Output.AppendLine(e.Data); };
        _service.ErrorDataReceived += (_, e) => { lock (Output) Output.AppendLine(e.Data); };
        _service.BeginOutputReadLine();
        _service.BeginErrorReadLine();

        _http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{Port}/api/MultiTenant/"), Timeout = TimeSpan.FromMinutes(2) };
        var deadline = DateTime.UtcNow + StartTimeout;
        while (true)
        {
            // The URL the landlord's bootstrapper names as its start check.
            try
            {
                using var health = _http.GetAsync("HealthCheck").GetAwaiter().GetResult();
                if (health.StatusCode == HttpStatusCode.OK)
                    return;
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }

            if (_service.HasExited || DateTime.UtcNow > deadline)
            {
                var output = ServiceOutput();
                StopService();
                Assert.Fail("The landlord service did not answer its health check:\n" + output);
            }
            Thread.Sleep(500);
        }
    }

    [ClassCleanup]
    public static void StopService()
    {
        _http?.Dispose();
        _http = null;
        if (_service is { HasExited: false })
        {
            _service.Kill(entireProcessTree: true);
            _service.WaitForExit(10_000);
        }
        _service?.Dispose();
        _service = null;
    }

    private static string ServiceOutput()
    {
        lock (Output) return Output.ToString();
    }

    private static HttpResponseMessage Send(HttpMethod method, string uri, object body = null, string token = null)
    {
        var request = new HttpRequestMessage(method, uri);
        if (body != null)
            request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        if (token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return _http.Send(request);
    }

    private static string Read(HttpResponseMessage response, HttpStatusCode expected, string step)
    {
        var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        Assert.AreEqual(expected, response.StatusCode, $"{step}: {text}\n{ServiceOutput()}");
        return text;
    }

    [TestMethod]
    public void ASignedUpUserSavesAProfileAndItsNewOrganisationHasAFifteenDayTrial()
    {
        var email = $"landlord-{Guid.NewGuid():N}@example.com";
        const string password = "Selmerel#2026";

        Read(Send(HttpMethod.Post, "Register", new { Email = email, Password = password, ConfirmPassword = password }), HttpStatusCode.OK, "Register");

        using var login = JsonDocument.Parse(Read(Send(HttpMethod.Post, "Login", new { User = email, Password = password }), HttpStatusCode.OK, "Login"));
        var token = login.RootElement.GetProperty("access_token").GetString();
        Assert.AreEqual(3, token.Split('.').Length, "a JWT: " + token);

        var organisation = "Trial Org " + Guid.NewGuid().ToString("N")[..8];
        var saved = Read(Send(HttpMethod.Post, "SaveProfile",
            new { Email = email, UserName = email, FirstName = "Ada", LastName = "Lovelace", OrganizationName = organisation }, token),
            HttpStatusCode.OK, "SaveProfile");
        StringAssert.Contains(saved, "Profile saved");

        using var user = JsonDocument.Parse(Read(Send(HttpMethod.Post, "GetUser", email, token), HttpStatusCode.OK, "GetUser"));
        var organisationId = Guid.Parse(user.RootElement.GetProperty("organizationId").GetString());

        var days = Read(Send(HttpMethod.Get, $"GetTrialDays?organizationId={organisationId}", token: token), HttpStatusCode.OK, "GetTrialDays");
        // The default tenant's trial ends fifteen days after it is made; whole days left are counted (TimeSpan.Days).
        Assert.AreEqual("14", days);
    }

    [TestMethod]
    public void TrialDaysAreRefusedWithoutAToken()
    {
        var text = Read(Send(HttpMethod.Get, $"GetTrialDays?organizationId={Guid.NewGuid()}"), HttpStatusCode.Unauthorized, "GetTrialDays without a token");
        StringAssert.Contains(text, "SelmerelApiUnauthorizedException");
    }

    [TestMethod]
    public void ATenantsJobCounterIsNotResetWithoutAToken()
    {
        var tenant = ServerTests.DefaultTenant(ServerTests.ShippedConfig());
        Read(Send(HttpMethod.Get, $"ResetCounter?tenantName={Uri.EscapeDataString(tenant.Name)}"), HttpStatusCode.Unauthorized, "ResetCounter without a token");
    }

    /// <summary>A verification value that is only a registered email in base64 JSON, not a link the service made, confirms no account.</summary>
    [TestMethod]
    public void AVerificationValueThatIsOnlyTheEmailInBase64ConfirmsNoAccount()
    {
        var email = $"landlord-{Guid.NewGuid():N}@example.com";
        const string password = "Selmerel#2026";
        Read(Send(HttpMethod.Post, "Register", new { Email = email, Password = password, ConfirmPassword = password }), HttpStatusCode.OK, "Register");

        var link = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { Email = email })));
        var text = Read(Send(HttpMethod.Get, "Verify?verify=" + Uri.EscapeDataString(link)), HttpStatusCode.BadRequest, "Verify");
        StringAssert.Contains(text, "The confirmation link is invalid.");
    }

    /// <summary>The queue poller's message count is exported as a resource metric, like the oldest message's age beside it, not as a shutdown.</summary>
    [TestMethod]
    public void TheJobQueueMessageCountIsAResourceEvent()
    {
        Assert.AreEqual(Selmerel.Events.EventType.Resource, new global::MultitenantLandlordService.Services.JobQueueMessageCountEvent(5).EventType);
    }
}
