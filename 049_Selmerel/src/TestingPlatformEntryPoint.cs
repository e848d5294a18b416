/*
 * Starts the test host: builds a Microsoft.Testing.Platform application from the command-line
 * arguments, registers the MSBuild and telemetry extensions before building, then runs it and
 * returns its exit code.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using var testApp = await builder.BuildAsync();
        return await testApp.RunAsync();
    }
}
