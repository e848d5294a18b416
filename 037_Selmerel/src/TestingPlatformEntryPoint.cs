/*
 * Starts the Microsoft Testing Platform host. It creates a builder from the command-line
 * arguments, adds the MSBuild and telemetry extensions, builds the application, then runs it and
 * returns its exit code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Extensions;
using Microsoft.Testing.Platform.Builder;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder testApplicationBuilder = await TestApplication.CreateBuilderAsync(args);

        // Both extension sets are added to the builder before BuildAsync, which produces the
        // application that is run.
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(testApplicationBuilder, args);

        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(testApplicationBuilder, args);

        using ITestApplication app = await testApplicationBuilder.BuildAsync();
        return await app.RunAsync();
    }
}
