/*
 * Builds a Microsoft.Testing.Platform test application from the command-line arguments, adds the
 * MSBuild and telemetry extensions to its builder, then runs it and returns its exit code.
 */
#pragma warning disable CS1591
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        // The using declaration disposes the app only after RunAsync finishes.
        using var app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
#pragma warning restore CS1591
