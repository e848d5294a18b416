/*
 * Entry point for the test host: it builds a test application from the command-line arguments,
 * registers the MSBuild and telemetry extensions, then runs the application, returns its exit code
 * and disposes it afterwards.
 */
using Microsoft.Testing.Extensions.Telemetry;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
