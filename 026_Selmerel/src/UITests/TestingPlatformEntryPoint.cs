/*
 * Entry point for the Microsoft.Testing.Platform test host: it creates a builder from the
 * command-line arguments, registers the MSBuild and telemetry extensions, builds the application
 * and returns the exit code from running it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;
#nullable enable
namespace Selmerel.UITests
{
    [ExcludeFromCodeCoverage]
    internal sealed class TestingPlatformEntryPoint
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
}
