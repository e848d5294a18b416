/*
 * Entry point that builds a Microsoft.Testing.Platform test application from the command-line
 * args, registers the MSBuild and telemetry extensions, runs it and returns its exit code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder
            = await TestApplication.CreateBuilderAsync(args, null);
        TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }

}
