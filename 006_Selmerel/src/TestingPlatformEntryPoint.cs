/*
 * Starts the test host. It builds a Microsoft Testing Platform application from the arguments,
 * registers the MSBuild and telemetry extensions, then runs it and returns its exit code.
 */
#pragma warning disable
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.Capabilities.TestFramework;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        var builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);   
Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        // Extensions must be registered before BuildAsync, and the app is disposed once RunAsync
        // finishes.
        using var app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
