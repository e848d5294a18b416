/*
 * Entry point that builds a test application from the command-line arguments, registers extensions
 * from two builder hooks, runs it and returns its exit code.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Extensions;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
