/*
 * Entry point for the test host: it builds a Microsoft.Testing.Platform application from the
 * command-line arguments, adds the MSBuild and telemetry extensions, runs the tests and returns
 * their exit code.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Platform.Builder;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication testApp = await builder.BuildAsync();
        return await testApp.RunAsync();
    }
}
