/*
 * Starts the test host: builds a test application from the command-line arguments, registers
 * MSBuild and telemetry extensions, runs it and returns its exit code.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Platform.Builder;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await TestApplication.CreateBuilderAsync(args);

        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
