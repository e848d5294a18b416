using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

/// <summary>
///  This class is required so that we can configure both MSBuild <InternalTestingPlatformExtensions> and
///  <InternalTestingPlatformMultiConsoleExtensions> together.
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    public static async Task<int> Main(string[] args)
    {
        // Both extension hooks have to be registered on the same builder before it is built;
        // extensions added after BuildAsync would not take part in the run.
        ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);

        TestingPlatformBuilderHook.AddExtensions(builder, args);
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        
        using ITestApplication app = await builder.BuildAsync();
        return await app.RunAsync();
    }
}
