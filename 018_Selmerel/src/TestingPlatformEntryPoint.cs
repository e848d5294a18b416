/*
 * Builds the Microsoft.Testing.Platform test application from the command-line arguments,
 * registers the MSBuild and telemetry extensions, runs it and returns its exit code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

// Enabling Microsoft.Testing.Platform requires specifying an application entry point.
// More information here: https://learn.microsoft.com/en-us/dotnet/core/testing/microsoft-testing-platform-intro?tabs=dotnetcli#native-aot-support
[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
  public static async Task<int> Main(string[] args)
  {
    var builder = await Microsoft.Testing.Platform.Builder.TestApplication.CreateBuilderAsync(args);

    Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
		Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

    // The built application is disposed when Main returns.
    using var app = await builder.BuildAsync();
    return await app.RunAsync();
  }
}
