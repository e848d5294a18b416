/*
 * Runs Python code in-process through Python.NET. PythonNetManager starts the engine once per
 * process, when one of three license items is held or the process runs as a server. If an
 * environment path is set, it points sys and site at that environment before releasing the GIL.
 * RunPythonCode runs a snippet in a fresh scope under the GIL and reads one variable back as T.
 * PythonEnvironmentPool stores environments by id and hands execution requests to a
 * PythonWorkerPool; disposing it stops that pool and, once Initialize has run, shuts the engine
 * down.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

using Py = Python.Runtime.Py;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Selmerel.Transfer;

public class PythonNetManager
{
	/// <summary>
	/// Static, so it is shared by all instances; it is set in the finally of InitPythonSetup, so
	/// engine setup is attempted only once even when it fails.
	/// </summary>
	static bool ConfigureSetup = false;
	PythonNetEnvironmentOptions Options;
	ILogger Logger;
	const string DeploymentsImport = "from deployments import Deployments \n"; 
	public PythonNetManager(PythonNetEnvironmentOptions options = null, ILogger logger = null)
	{
		try
		{
			// A null license manager counts as unlicensed through ?? false; when nothing matches
			// and this is not a server, Options and Logger stay null.
			if ((JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed("ModuleAiFlow") ?? false) 
			    || (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed("ModuleAiTemplate") ?? false) 
			    || (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed("ModuleAiPromptAgent") ?? false)
			    || JaldaLinContext.IsServer
			   )
			{
				Options = options ?? JaldaLinContext.PythonEnvironmentOptions ?? PythonNetEnvironmentOptions.CreatePaths();
				Logger = logger;

				// This throw is caught below and only logged, so a wrong DLL path leaves the
				// engine unconfigured instead of failing construction.
				if (!FilePath.FileExists(Options.PythonDllPath.UncPath))
					throw new FileNotFoundException(
						$"The file path '{Options.PythonDllPath.UncPath}' of the Python executable is either wrong or not provided.");

				if (!ConfigureSetup)
				{
					// PythonDLL has to be assigned before PythonEngine.Initialize, which
					// InitPythonSetup calls.
					Python.Runtime.Runtime.PythonDLL = Options.PythonDllPath.UncPath;
					InitPythonSetup();
				}
			}
		}
		catch (Exception exception)
		{
			logger?.LogError(exception, exception.Message);
		}

	}

	async Task InitPythonSetup()
	{
		Logger?.LogDebug($"Setting up virtual environment on Python.NET");
		try
		{
			var envPath = Options.EnvPath.UncPath;
			string version;
			if (!string.IsNullOrEmpty(envPath))
			{
				version = Python.Runtime.PythonEngine.Version;
				// The no-site flag stops site from running at startup with the base install's
				// prefixes; site.main is run by hand further down, after sys.prefix points at the
				// environment.
				Python.Runtime.PythonEngine.SetNoSiteFlag();
			}
			
			Python.Runtime.PythonEngine.Initialize();
			using (Py.GIL())
			{
				if (!string.IsNullOrEmpty(envPath))
				{
					dynamic sys = Py.Import("sys");
					sys.prefix = envPath;
					sys.exec_prefix = envPath;

					dynamic realSite = Py.Import("site");
					// With PREFIXES set to the environment, site.main adds that environment's
					// site-packages to sys.path.
					realSite.PREFIXES = new List<Python.Runtime.PyObject> { sys.prefix, sys.exec_prefix };
					realSite.main();
				}
			}

			Logger?.LogDebug("Virtual Environment setup completed successfully.");

		}
		catch (Exception ex)
		{
			Logger?.LogError($"An error occurred: {ex.Message}");
		}
		finally
		{
			// Releases the GIL held by the initializing thread so later Py.GIL calls from other
			// threads can acquire it; this also runs after an error.
			Python.Runtime.PythonEngine.BeginAllowThreads();
			ConfigureSetup = true;
		}
	}

	/// <summary>
	/// Builds a Python statement that creates a Deployments object. It uses the tenant token on a
	/// server and the client token otherwise, placed inside double quotes.
	/// </summary>
	static string GlobalDeployments => $"lorlavia_deployments = Deployments(\"{(JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken)}\")";
	
	public T? RunPythonCode<T>(string code, Dictionary<string, object>? objects = null, string? outputVariable = null)
	{
		Python.Runtime.PythonEngine.Initialize();
		
		try
		{
			using (Python.Runtime.Py.GIL())
			{
				using (var scope = Python.Runtime.Py.CreateScope())
				{
					if (objects != null)
					{
						foreach (var obj in objects)
						{
							scope.Set(obj.Key, obj.Value);
						}
					}
					
					// Runs after the caller's objects are bound, so a key that matches a
					// star-imported name is replaced by the import.
					scope.Exec(PythonDependencies);

					scope.Exec(code);

					// Without outputVariable, or after any error (written to the console), the
					// method returns default(T).
					if (!string.IsNullOrWhiteSpace(outputVariable))
					{
						var result = scope.Get(outputVariable);
						return result.As<T>();
					}
				}
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine($"An error occurred: {ex.Message}");
		}

		return default;
	}

	/// <summary>
	/// clr.AddReference loads the Selmerel assembly so the star imports can expose its .NET
	/// namespaces to the executed code.
	/// </summary>
	public static string PythonDependencies = $"""
	                                           import clr
	                                           clr.AddReference("Selmerel")
	                                           from Selmerel.Transfer.AiAgent import *
	                                           from Selmerel.DataTransfer.AIFeatures import *
	                                           from Selmerel.DataContracts.PythonServer import *
	                                           from Selmerel.Core.AI.Tools import *
	                                           """;
}

public class PythonEnvironmentPool : IDisposable
{
	private readonly ConcurrentDictionary<string, PooledEnvironment> _environments;
	private readonly PythonWorkerPool _workerPool;
	private readonly PythonNetEnvironmentOptions _config;
	private bool _isInitialized;
	private const string PythonDll = "python312.dll";

	public PythonEnvironmentPool() : this(JaldaLinContext.PythonEnvironmentOptions ?? PythonNetEnvironmentOptions.CreatePaths())
	{
	}

	public PythonEnvironmentPool(PythonNetEnvironmentOptions config)
	{
		_config = config;
		_environments = new ConcurrentDictionary<string, PooledEnvironment>();
		_workerPool = new PythonWorkerPool(config.WorkerCount);
	}

	public void Initialize()
	{
		if (_isInitialized) return;
		
		_isInitialized = true;
	}

	public void RegisterEnvironment(string envId, string environmentPath)
	{
		if (!Directory.Exists(environmentPath))
			throw new DirectoryNotFoundException($"Environment path not found: {environmentPath}");

		var env = new PooledEnvironment(envId, environmentPath, _config.PreloadModules);

		// TryAdd keeps the first environment registered under an id and silently ignores later
		// ones.
		_environments.TryAdd(envId, env);
	}

	public async Task<object> ExecuteAsync(
		string envId,
		string moduleName,
		string methodName,
		string[] pyArgs,
		params object[] args)
	{
		// An unknown id throws before any work is queued on the worker pool.
		if (!_environments.TryGetValue(envId, out var env))
			throw new KeyNotFoundException($"Environment not found: {envId}");

		var result = await _workerPool.EnqueueWork(env, moduleName, methodName, pyArgs, args);
		return result;
	}
	
	public async Task<object> ExecuteCodeAsync(string envId, string codeString, string[] pyArgs, CancellationToken? cancellationToken, string entryPoint = null, Func<dynamic, dynamic> postProcessCode = null,  params object[] args)
	{
		if (!_environments.TryGetValue(envId, out var env))
			throw new KeyNotFoundException($"Environment not found: {envId}");

		var result = await _workerPool.EnqueueCodeExecution(env, codeString, pyArgs, cancellationToken, entryPoint, postProcessCode,  args);
		return result;
	}

	public PythonCodeRunner CreateRunner(PythonNetEnvironmentOptions options)
	{ 
		return new PythonCodeRunner(options, this);
	}

	public void Dispose()
	{
		_workerPool.Dispose();

		// The engine is shut down only if Initialize was called; the worker pool is always
		// disposed first.
		if (_isInitialized)
		{
			Python.Runtime.PythonEngine.Shutdown();
			_isInitialized = false;
		}
	}
} 
