/*
 * Test host entry point: builds a test application from the command-line arguments, registers
 * MSBuild and telemetry extensions, then runs it and returns its exit code.
 */
using Microsoft.Testing.Platform.Builder;
using Microsoft.Testing.Platform.MSBuild;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal sealed class TestingPlatformEntryPoint
{
	public static async System.Threading.Tasks.Task<int> Main(string[] args)
	{
		ITestApplicationBuilder builder = await TestApplication.CreateBuilderAsync(args);
		Microsoft.Testing.Platform.MSBuild.TestingPlatformBuilderHook.AddExtensions(builder, args);
		Microsoft.Testing.Extensions.Telemetry.TestingPlatformBuilderHook.AddExtensions(builder, args);
		using ITestApplication app = await builder.BuildAsync();
		// The using declaration disposes the app after RunAsync's result has been awaited.
		return await app.RunAsync();
	}
}
