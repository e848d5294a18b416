/*
 * Builds the test application from the command-line arguments, registers the MSBuild and telemetry
 * extensions, runs it and returns its exit code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Testing.Platform.Builder;

/// <summary>
/// Entry point for the Microsoft Testing Platform.
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
   public static async Task<int> Main(string[] args)
   {
      ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);

      Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
      // See https://aka.ms/mstest/microsoft-testing-platform/telemetry for more information.
      Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);

      using ITestApplication app = await builder.BuildAsync();
      // The using declaration disposes the application once RunAsync completes.
      return await app.RunAsync();
   }
}
