/*
 * Starts a Microsoft Testing Platform test application from the command-line arguments, registers
 * its MSBuild and telemetry extensions, runs it, and returns its exit code.
 */
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await Microsoft.Testing.Platform.Builder.TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        using var app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
