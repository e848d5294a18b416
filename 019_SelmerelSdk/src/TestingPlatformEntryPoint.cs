/*
 * Test entry point that builds a Microsoft Testing Platform application from the command-line
 * arguments, registers the MSBuild and telemetry extensions before building, runs the tests and
 * returns the run's exit code.
 */
using Microsoft.Testing.Platform.Builder;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
