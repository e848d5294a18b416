/*
 * Gives derived Python environment managers a set of helpers that hand venv creation, pip
 * installs, process runs and file copies to PyEnvUtils. It also drives Python generator scripts by
 * passing a JSON payload as one quoted argument to a caller-supplied venv-exec delegate. It builds
 * a tools.py module by reflecting over MCP service types, re-imports modules inside the embedded
 * Python.NET interpreter under the GIL, and tears down old setup directories. The only shared
 * state is CompletionSource, which a derived class completes through TrySetResult when its
 * initialization has finished. CleanAndGenerateAsync needs the generated cp_apis folder to exist
 * before the install step runs.
 */
using Selmerel.Core.Python;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.QueryEditor;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using Python.Runtime;
using Selmerel.DataTransfer.PythonNet.Wrappers;

namespace Selmerel.DataTransfer.PythonNet;

public abstract class PythonEnvironmentManagerBase : IPythonEnvironmentManager
{
    /// <summary>
    /// Derived classes build or refresh their environment here; isUserRequest is the flag that
    /// CleanExistingSetupAsync uses to decide whether installed packages are uninstalled first.
    /// </summary>
    public abstract Task InitializeEnvironmentAsync(bool isUserRequest = false);

    /// <summary>
    /// Callers that need to wait for initialization can place a source here; derived classes signal
    /// it through TrySetResult after setup succeeds.
    /// </summary>
    public TaskCompletionSource? CompletionSource { get; set; }

    /// <summary>
    /// Attempts to complete the current <see cref="CompletionSource"/> with success.
    /// </summary>
    protected void TrySetResult()
    {
        PyEnvUtils.TrySetResult(CompletionSource);
    }
    
    /// <summary>
    /// Creates a Python virtual environment at the specified directory.
    /// </summary>
    protected Task CreateVenvAsync(string pythonExePath, string venvPath, string workingDir, ILogger? logger = null)
    {
        logger?.LogDebug("Creating Python virtual environment...");
        return PyEnvUtils.CreateVirtualEnvironmentAsync(pythonExePath, venvPath, workingDir);
    }

    /// <summary>
    /// Upgrades pip inside the virtual environment.
    /// </summary>
    protected Task UpgradePipAsync(string venvPath, string workingDir)
        => PyEnvUtils.UpgradePipAsync(venvPath, workingDir);

    /// <summary>
    /// Installs the requirements file inside the virtual environment.
    /// </summary>
    protected Task InstallRequirementsAsync(string venvPath, string workingDir, string requirementsPath,
        ILogger? logger = null)
    {
        logger?.LogDebug("Installing Python environment packages...");
        return PyEnvUtils.InstallRequirementsAsync(venvPath, workingDir, requirementsPath);
    }

    /// <summary>
    /// The two branches differ only in the log message; the text, blank or not, is always passed
    /// unchanged to PyEnvUtils.
    /// </summary>
    protected Task InstallUserRequirementsAsync(string venvPath, string workingDir, string requirementsText,
        ILogger? logger = null)
    {
        if (!string.IsNullOrWhiteSpace(requirementsText))
        {
            logger?.LogDebug("Installing User Python environment packages...");
        }
        else
        {
            logger?.LogDebug("No User requirements found...");
        }

        return PyEnvUtils.InstallUserRequirementsAsync(venvPath, workingDir, requirementsText);
    }

    /// <summary>
    /// Executes the python inside a virtual environment located at <paramref name="venvPath" /> and returns stdout.
    /// </summary>
    protected Task<(string stdout, string stderr)> ExecVenvAsync(string venvPath, string workingDir,
        params string[] args)
    {
        var task = PyEnvUtils.ExecuteVenvPythonAsync(venvPath, workingDir, args);
        return task;
    }

    /// <summary>
    /// Executes the python inside a virtual environment located at <paramref name="venvPath" /> and returns the complete stdout and stderr.
    /// </summary>
    protected Task<(string stdout, string stderr)> ExecVenvAllOutputAsync(string venvPath, string workingDir,
        int maxLines, params string[] args)
    {
        // maxLines is forwarded as given; this overload and ExecVenvAsync otherwise take the same
        // arguments.
        var task = PyEnvUtils.ExecuteVenvPythonWithAllOutputAsync(venvPath, workingDir, maxLines, args);
        return task;
    }

    /// <summary>
    /// Executes python system level path from path <paramref name="pythonExePath" />.
    /// </summary>
    protected Task ExecSysPythonAsync(string pythonExePath, string workingDir, params string[] args)
    {
        var task = PyEnvUtils.ExecutePythonAsync(pythonExePath, workingDir, args);
        return task;
    }


    /// <summary>
    /// Copies the standard Python dependency files to the site-packages directory.
    /// <paramref name="includeFunctionStub"/> is passed through to control whether the functions stub is written as well.
    /// </summary>
    protected Task CopyStandardDependenciesAsync(string scriptDir, string sitePackagesDir,
        bool includeFunctionStub)
    {
        var copyTask = PyEnvUtils.CopyStandardDependenciesAsync(scriptDir, sitePackagesDir, includeFunctionStub);
        return copyTask;
    }

    /// <summary>
    /// Copies a Python file from the script directory into site-packages.
    /// </summary>
    protected Task CopyPythonFileToPackagesAsync(string scriptDir, string sitePackagesDir, string sourcePath,
        string? newName = null, bool shouldOverWrite = true, params string[] destinationPaths)
    {
        var copyTask = PyEnvUtils.CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, sourcePath, newName,
            shouldOverWrite, destinationPaths);
        return copyTask;
    }

    protected static void CopyDirectory(string sourceDir, string destinationDir, bool overwrite = true)
    {
        PyEnvUtils.CopyDirectory(sourceDir, destinationDir, overwrite);
    }

    /// <summary>
    /// Re-imports the deployments and aidatacontext modules in the running interpreter, so
    /// regenerated module files take effect without a restart. Any exception is swallowed and
    /// logged without the exception object, so callers cannot tell whether the reload failed.
    /// </summary>
    protected void ReloadDeploymentModule(ILogger? logger = null)
    {
        try
        {
            logger?.LogDebug("Reloading deployments module.");

            // Each module is imported before reload() runs, because reload needs a module object
            // already in sys.modules. The final from-imports bind names only in the temporary
            // scope, which is disposed afterwards, while the reloaded modules remain cached in
            // sys.modules.
            var code = "from importlib import reload\r\nimport sys\r\nimport deployments\r\nimport aidatacontext\r\n\r\nreload(deployments)\r\nreload(aidatacontext)\r\n\r\nfrom deployments import Deployments\r\nfrom aidatacontext import AiDataContext";

            // Reload modules using Python.NET
            using (Py.GIL())
            using (var scope = Py.CreateScope())
            {
                // Every Python.NET call must hold the GIL; the using blocks release the GIL and
                // dispose the scope even when Exec throws.
                scope.Exec(code);
            }

            logger?.LogDebug("Reloaded deployments module successfully.");
        }
        catch (Exception)
        {
            logger?.LogError("Error occurred while reloading deployments module.");
        }
    }

    /// <summary>
    /// Generates high-level Python wrapper files by running the Python interpreter with a JSON arguments
    /// payload that contains the source path, output path, a flag indicating whether to generate function
    /// or deployment wrappers, and the server base URL.
    /// </summary>
    protected async Task GenerateHighLevelWrappersAsync(
        string            source,
        string            output,
        WrapperType       wrapperType,
        string            newScriptDir,
        Func<string[], Task<(string stdout, string stderr)>> execVenvFunc,
        ILogger?          logger = null)
    {
        logger?.LogDebug($"Generating high-level Python wrappers for {wrapperType}...");

        var wrapperScriptPath = Path.Combine(newScriptDir, "api_wrappers", "generate_high_level_wrapper.py");

        // isFunction is true only for WrapperType.Functions; every other enum value sends false.
        var argsObject = new { source, output, isFunction = wrapperType == WrapperType.Functions,baseUrl = EndpointBaseUrl.ServerBaseUrl };
        // The JSON travels as one quoted command-line argument, so each double quote is escaped:
        // {"source":"a"} becomes {\"source\":\"a\"}, and the argument parser hands the script
        // plain JSON. Only quotes are escaped.
        var argsJson   = JsonSerializer.Serialize(argsObject).Replace("\"", "\\\"");

        // Both the script path and the payload are wrapped in quotes so paths with spaces stay
        // single arguments; the delegate's stdout and stderr are discarded.
        await execVenvFunc(new string[] { $"\"{wrapperScriptPath}\"", $"\"{argsJson}\"" });
    }

    /// <summary>
    /// Runs generate_function_definitions.py with the two server endpoint URLs, the target paths
    /// for the stub and generated aidatacontext modules in site-packages, and an auth token. The
    /// run's output is not checked.
    /// </summary>
    protected async Task GenerateMcpToolsDefinitionsAsync(
        string            newScriptDir,
        string            sitePackagesDir,
        Func<string[], Task<(string stdout, string stderr)>> execVenvFunc,
        ILogger?          logger = null)
    {
        logger?.LogDebug("Generating LLM + client-side function definitions…");

        
        var wrapperScriptPath = Path.Combine(newScriptDir, "api_wrappers", "generate_function_definitions.py");

        var urls = new[]
        {
            $"{EndpointBaseUrl.ServerBaseUrl}/api/GetLlmFunctions",
            $"{EndpointBaseUrl.ServerBaseUrl}/api/GetLlmClientFunctions",
        };

        var argsObject = new
        {
            stubToExport    = Path.Combine(sitePackagesDir, "aidatacontext_stub.py") .Replace("\\","/"),
            generatedToExport = Path.Combine(sitePackagesDir, "aidatacontext.py") .Replace("\\","/"),
            urls,
            authToken       = JaldaLinContext.IsServer
                                ? TenantContext.AuthToken
                                : JaldaLinContext.AuthToken,
        };

        var argsJson = JsonSerializer.Serialize(argsObject)
                                     .Replace("\"","\\\"");

        await execVenvFunc(new[] { $"\"{wrapperScriptPath}\"", $"\"{argsJson}\"" });
    }

    /// <summary>
    /// Writes a Python module of function wrappers built from the assembly that holds
    /// McpToolExecuter. Concrete McpServiceBase subclasses are read first, then IMcpService
    /// interfaces other than IMcpInternalService. The first definition with a given name and
    /// parameter count wins, so a service class takes precedence over an interface. The file at
    /// path is overwritten.
    /// </summary>
    public void GenerateTools(string path)
    {
        var currentAssembly = Assembly.GetAssembly(typeof(McpToolExecuter));

        // allTypes is a deferred LINQ query, so GetTypes runs again each time it is enumerated by
        // Any, foreach and the interface filter.
        var allTypes = new List<Assembly> { currentAssembly }
            .SelectMany(a => a.GetTypes());

        var serviceTypes =
            allTypes.Where(t => !t.IsInterface && !t.IsAbstract && typeof(McpServiceBase).IsAssignableFrom(t));

        var functionDefinitions = new List<FunctionDefinition>();

        if (serviceTypes.Any())
        {
            foreach (var serviceType in serviceTypes)
            {
                // Activator.CreateInstance needs a public parameterless constructor; if one is
                // missing, the exception ends the method before any file is written.
                var service = (McpServiceBase)Activator.CreateInstance(serviceType);
                var methods = service.GetMethods();

                foreach (var method in methods)
                {
                    var mi = new McpMethodInfo()
                    {
                        Method = method,
                        IsClientFunction = true
                    };

                    var definition = mi.ToFunctionDefinition();

                    // Duplicates are keyed on name plus parameter count, so overloads with
                    // different arity are all kept, while same-arity overloads keep only the
                    // first.
                    if (!functionDefinitions.Any(f =>
                            f.Name == definition.Name && f.Parameters.Count == definition.Parameters.Count))
                    {
                        // The MCP datatype conversion runs only on definitions that are kept,
                        // after the duplicate check has compared the original parameter lists.
                        definition.ChangeParameterDatatypesToMcp();

                        functionDefinitions.Add(definition);
                    }
                }
            }
        }

        var ifaces = allTypes.Where(t =>
            t.IsInterface && t != typeof(IMcpInternalService) && typeof(IMcpService).IsAssignableFrom(t));

        if (ifaces.Any())
        {
            foreach (var iface in ifaces)
            {
                // For an interface type, GetMethods returns only the members that interface
                // declares itself, not those of interfaces it inherits.
                var methods = iface.GetMethods(BindingFlags.Instance | BindingFlags.Public);

                foreach (var method in methods)
                {
                    var mi = new McpMethodInfo()
                    {
                        Method           = method,
                        IsClientFunction = true
                    };

                    var definition = mi.ToFunctionDefinition();

                    if (!functionDefinitions.Any(f =>
                            f.Name == definition.Name && f.Parameters.Count == definition.Parameters.Count))
                    {
                        definition.ChangeParameterDatatypesToMcp();

                        functionDefinitions.Add(definition);
                    }
                }
            }
        }

        var codeText = FunctionDefinitionPythonWrapperGenerator.GeneratePythonMethods(functionDefinitions);
        // The file is written even when no definitions were found, with whatever the generator
        // returns for an empty list.
        File.WriteAllText(path, codeText);
    }

    protected async Task GenerateApiWrappersAsync(string newScriptDir, string wrapperDir,
        Func<string[], Task<(string stdout, string stderr)>> execVenvFunc, ILogger? logger = null)
    {
        // Removes any installed cp_apis first, so the later install puts the freshly generated
        // package in place instead of layering it over an old copy.
        await execVenvFunc(["-m", "pip", "uninstall", "-y", "cp_apis"]);
        var request = GenerateApiWrappersRequest.CreateGenerateApiWrappersRequest();
        await PyEnvUtils.GenerateApiWrappersAsync(execVenvFunc, newScriptDir,
            wrapperDir, request, logger);
    }

    protected async Task InstallGeneratedPackageAsync(string wrapperDir, Func<string[], Task<(string stdout, string stderr)>> execVenvFunc)
    {
        // The generated project is expected in a cp_apis folder directly under wrapperDir;
        // GenerateApiWrappersAsync must have produced it first.
        var generatedCpAbleApisDir = Path.Combine(wrapperDir, "cp_apis");
        await PyEnvUtils.InstallGeneratedPackageAsync(execVenvFunc, generatedCpAbleApisDir);
    }

    /// <summary>
    /// Pure path computation: for a wrapperDir of C:\b\wrappers, it returns
    /// C:/b/wrappers/cp_apis/cp_apis/api/Deployments/deployed_document and
    /// C:/b/wrappers/cp_apis/cp_apis/api/Functions, using the enum member names as folder names.
    /// </summary>
    protected (string DeploymentWrapperDir, string FunctionsWrapperDir) SetWrapperPaths(string wrapperDir)
    {
        var deploymentWrapperDir =
            Path.Combine(wrapperDir, "cp_apis", "cp_apis", "api", WrapperType.Deployments.ToString(),
                    "deployed_document").Replace(@"\", @"/");

        var functionsWrapperDir = Path.Combine(wrapperDir, "cp_apis", "cp_apis", "api",
            WrapperType.Functions.ToString()).Replace(@"\", $"/");


        return (deploymentWrapperDir, functionsWrapperDir);
    }

    /// <summary>
    /// Generates API wrapper modules (cp_apis) for deployments and Functions and pip-installs the generated project
    /// inside the virtual environment at <paramref name="wrapperDir"/>. This method does not modify any runtime for generation.
    /// </summary>
    protected async Task CleanAndGenerateAsync(string newScriptDir, string wrapperDir,
        Func<string[], Task<(string stdout, string stderr)>> execVenvFunc, ILogger? logger = null)
    {
        await GenerateApiWrappersAsync(newScriptDir, wrapperDir, execVenvFunc, logger);
        await InstallGeneratedPackageAsync(wrapperDir, execVenvFunc);
    }

    /// <summary>
    /// Resets a previous setup. For user requests, every package pip freeze reports is uninstalled
    /// first. Then the wrapper, app dev, cache and (unless preserved) functions dev directories are
    /// deleted recursively. Any exception is logged at debug level and stops the remaining steps
    /// without reaching the caller, so a failed delete leaves later directories in place.
    /// </summary>
    protected async Task CleanExistingSetupAsync(
        ILogger log,
        string wrapperDir,
        string appDevDir,
        string functionsDevDir,
        string quaneniaCacheDir,
        Func<string, Task<(string stdout, string stderr)>> execVenvCmdWithOutput,
        bool isUserRequest,
        bool preserveFunctionsDevDir = false)
    {
        try
        {
            log?.LogDebug("Cleaning previous Python environment – preserve functions dir: {flag}",
                preserveFunctionsDevDir);

            if (isUserRequest)
            {
                var requirementsPath = TempFileManager.GetTempFileName("Requirements", "txt");
                var pipList =
                    await execVenvCmdWithOutput("-m pip freeze");

                try
                {
                    // Packages are uninstalled only when freeze printed a list and nothing on
                    // stderr; any stderr text, even a warning, skips the uninstall.
                    if (string.IsNullOrWhiteSpace(pipList.stderr) && !string.IsNullOrWhiteSpace(pipList.stdout))
                    {
                        File.WriteAllText(requirementsPath, pipList.stdout);
                        // The freeze output is written to a temp file because pip uninstall -r
                        // reads package names from a requirements file; the path is quoted for
                        // spaces.
                        await execVenvCmdWithOutput($"-m pip uninstall -y -r \"{requirementsPath}\"");
                    }
                }
                finally
                {
                    // The temp file is removed even when the uninstall throws, and a failed delete
                    // is ignored so it cannot hide the earlier outcome.
                    try { FilePath.DeleteFileIfExists(requirementsPath); } catch { /* ignore */ }
                }
            }

            if (Directory.Exists(wrapperDir))
                Directory.Delete(wrapperDir, true);

            if (Directory.Exists(appDevDir))
                Directory.Delete(appDevDir, true);

            // preserveFunctionsDevDir keeps the functions dev folder only; the other directories
            // are always removed when present.
            if (!preserveFunctionsDevDir && Directory.Exists(functionsDevDir))
                Directory.Delete(functionsDevDir, true);

            if (Directory.Exists(quaneniaCacheDir))
                Directory.Delete(quaneniaCacheDir, true);
        }
        catch (Exception ex)
        {
            log?.LogDebug(ex, "CleanExistingSetup failed");
        }
    }
}
