/*
 * Entry point for a Microsoft.Testing.Platform test application: it creates a builder from the
 * command-line arguments, registers the MSBuild and telemetry extensions, builds the host, runs it
 * and returns its exit code.
 */
#pragma warning disable

using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using Microsoft.Testing.Platform.Builder;


/// <summary>
/// Kept out of code coverage results.
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
  public static async Task<int> Main(string[] args)
  {
    Microsoft.Testing.Platform.Builder.ITestApplicationBuilder systemPlatformBuilder = await TestApplication.CreateBuilderAsync(args);
    Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(systemPlatformBuilder, args);
    Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(systemPlatformBuilder, args);
    // The host is disposed once RunAsync completes.
    using (var host = await systemPlatformBuilder.BuildAsync())
      return await host.RunAsync();
  }
}
