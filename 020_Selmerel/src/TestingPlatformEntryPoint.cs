/*
 * Entry point that builds a testing platform application from the command-line arguments,
 * registers its extensions, runs it and returns its exit code. The IL2026 trimming warning is
 * suppressed for the whole file.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;

#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
        // Extensions have to be added to the builder before BuildAsync is called.
        Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

        using ITestApplication app = await builder.BuildAsync();

        // The app is disposed only after this run finishes.
        return await app.RunAsync();
    }
}
