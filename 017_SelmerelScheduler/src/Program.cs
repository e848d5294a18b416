/*
 * Starts the test application: it builds a testing-platform builder from the command-line
 * arguments, registers the vstest argument hook and the telemetry extension, then builds and runs
 * the app.
 */
using Microsoft.Testing.Platform.Builder;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Testing.Platform.MSBuild;

[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
    // See https://learn.microsoft.com/dotnet/core/testing/microsoft-testing-platform-intro for more details.
    public static async Task<int> Main(string[] args)
    {
        var builder = await TestApplication.CreateBuilderAsync(args);
        TestingPlatformBuilderHook.AddExtensions(builder, args); // <==== For vstest.console.exe arguments support
        Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
        using ITestApplication app = await builder.BuildAsync();
        // The value from RunAsync becomes the process exit code.
        return await app.RunAsync();
    }
}
