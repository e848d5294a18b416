using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    /// <summary>
    /// Entry point for the test host; the exit code of the test run is returned to the caller.
    /// </summary>
    public static async Task<int> Main(string[] args)
    {
        // Initialize the test framework
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);

        // This registers integration with Microsoft Testing Platform MSBuild system,
        // and best-effort passes the right arguments to the test app.
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);

        // This attaches telemetry to our app.
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        // The app is disposed after the run completes, including when RunAsync throws.
        using var app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
