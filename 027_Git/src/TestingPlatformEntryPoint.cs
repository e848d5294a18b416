/*
 * Entry point that builds a Microsoft.Testing.Platform test application from the command-line
 * arguments, registers extensions through two builder hooks, then builds and runs it and returns
 * its exit code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Microsoft.Testing.Extensions;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder testApplicationBuilder = await TestApplication.CreateBuilderAsync(args);

        TestingPlatformBuilderHook.AddExtensions(testApplicationBuilder, args);
        global::Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(testApplicationBuilder, args);

        using ITestApplication testApplication = await testApplicationBuilder.BuildAsync();
        return await testApplication.RunAsync();
    }
}
