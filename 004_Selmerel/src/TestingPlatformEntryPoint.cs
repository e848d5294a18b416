/*
 * Entry point of a Microsoft.Testing.Platform test application: it creates the builder from the
 * command-line arguments, registers the MSBuild and telemetry extensions, builds the app and
 * returns its run result as the exit code.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Testing.Platform.Builder;

using Telemetry = Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook;
using MSBuild = Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);

        MSBuild.AddExtensions(builder, args);

        Telemetry.AddExtensions(builder, args);

        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
