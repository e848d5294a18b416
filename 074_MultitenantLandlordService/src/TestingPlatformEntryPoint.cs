/*
 * Entry point of the test executable: it creates a Microsoft Testing Platform builder, adds the
 * MSBuild and telemetry extensions, builds the app and returns its run result as the exit code.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System.Threading.Tasks;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await Microsoft.Testing.Platform.Builder.TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        // The using declaration disposes the app once RunAsync has finished.
        using var app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
