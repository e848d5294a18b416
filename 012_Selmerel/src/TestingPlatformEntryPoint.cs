/*
 * Entry point of a Microsoft.Testing.Platform test application. It builds the app from the
 * command-line arguments, registers the MSBuild and telemetry extensions, runs it and returns its
 * exit code.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await TestApplication.CreateBuilderAsync(args);

        TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
