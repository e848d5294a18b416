/*
 * Entry point for a Microsoft.Testing.Platform test host: it creates the builder, registers the
 * MSBuild and telemetry extensions, builds the application and returns its run result as the exit
 * code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;


[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
            var builder = await TestApplication.CreateBuilderAsync(args);

            TestingPlatformBuilderHook.AddExtensions(builder, args);

            Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

            using var app = await builder.BuildAsync();

            return await app.RunAsync();
        
    }

    
}
