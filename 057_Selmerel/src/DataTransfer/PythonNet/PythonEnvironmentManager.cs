/*
 * Prepares the Python virtual environment used through Python.NET. Each run resolves paths from
 * the tenant or current-server configuration, copies the interpreter scripts, cleans the earlier
 * setup, creates the venv, installs requirements and reloads the deployment wrappers. The
 * constructor starts a run without awaiting it. For the designer client, a server switch or a
 * server reaching Running starts another. A static semaphore lets one run proceed at a time across
 * all instances. Each run replaces CompletionSource and calls TrySetResult on every path after it
 * takes the lock, including failures. The path fields are written by SetupEnvironmentOptions at
 * the start of each run and read by the later steps.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Microsoft.Extensions.Logging;
using Python.Runtime;

#nullable enable
namespace Selmerel.DataTransfer.PythonNet;

public class PythonEnvironmentManager : PythonEnvironmentManagerBase
{
    private readonly ILogger<PythonEnvironmentManager>? _logger;
    /// <summary>
    /// Static, so the one-at-a-time rule covers every instance; initial and maximum count are both
    /// 1.
    /// </summary>
    private static readonly SemaphoreSlim _initLock = new(1, 1);

    /// <summary>
    /// These paths stay empty until SetupEnvironmentOptions fills them at the start of each
    /// initialization.
    /// </summary>
    private string _baseDir = string.Empty;
    private string _venvPath = string.Empty;
    private string _wrapperDir = string.Empty;
    private string _appDevDir = string.Empty;
    private string _functionsDevDir = string.Empty;
    private string _quaneniaCacheDir = string.Empty;
    private string _sitePackagesDir = string.Empty;
    private string _scriptDir = string.Empty;
    private string _newScriptDir = string.Empty;
    private string _pythonPath = string.Empty;

    /// <summary>
    /// Set by SetWrapperPaths after the venv is built; whether the deployments directory exists
    /// decides if modules are reloaded.
    /// </summary>
    private string _deploymentsDir = string.Empty;
    private string _functionsDir = string.Empty;

    public PythonEnvironmentManager(ILogger<PythonEnvironmentManager>? logger = null)
    {
        _logger = logger;

        // Gives the shared options default paths immediately, before the asynchronous run resolves
        // the configured ones.
        if (JaldaLinContext.PythonEnvironmentOptions is null)
        {
            JaldaLinContext.PythonEnvironmentOptions = PythonNetEnvironmentOptions.CreatePaths();
        }

        // Only ClientFull (the designer), and only when it has a server list, re-initializes on a server switch
        // or reconnection.
        if (JaldaLinContext.ProductType is ProductType.ClientFull && JaldaLinContext.Client.Servers is not null)
        {
            JaldaLinContext.Client.Servers.CurrentServerChanged += Servers_CurrentServerChanged;
            JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += Servers_ServerConnectivityStateChanged;
        }

        // The task is discarded, so a failure shows up only in the log and in the completion
        // source, never to the caller.
        _ = InitializeEnvironmentAsync();
    }

    private void Servers_ServerConnectivityStateChanged(object? sender, ServerConnectivityEventArgs e)
    {
        // Only the Running status triggers a re-initialization; all other states are ignored.
        if (e.Status is ServerMonitoringStatus.Running)
        {
               _ = InitializeEnvironmentAsync();
        }
    }

    private void Servers_CurrentServerChanged(object? sender, EventArgs e)
    {
        _ = InitializeEnvironmentAsync();
    }
    
    /// <summary>
    /// Prefers the tenant's configuration, then the current server's, and takes the first
    /// environment listed. A lookup that throws counts as finding nothing, so the defaults from
    /// CreatePaths are used.
    /// </summary>
    private void SetupEnvironmentOptions()
    {
       PythonNetEnvironmentOptions? envOptions = null;
        try
        {
            envOptions = JaldaLinContext.GetInstance(TenantContext.TenantName)
                ?.GeneralConfigurations?.PythonNetEnvironments?.FirstOrDefault()
                ?? JaldaLinContext.Client.Servers.Current?.GeneralConfigurations.PythonNetEnvironments?.FirstOrDefault();
        }
        catch (Exception)
        {
            // ignored
        }

        if (envOptions is not null)
        {
            envOptions.SetPaths();
        }
        else
        {
            envOptions = PythonNetEnvironmentOptions.CreatePaths();
        }

        // Published to the shared context so later steps, such as the user requirements read in
        // SetupEnvironment, see the options this run resolved.
        JaldaLinContext.PythonEnvironmentOptions = envOptions;

        var pythonEnvironmentOptions = envOptions;
        _baseDir = pythonEnvironmentOptions.BasePythonFilesPath.UncPath;
        _venvPath = pythonEnvironmentOptions.EnvPath.UncPath;
        _wrapperDir = Path.Combine(_baseDir, "wrappers");
        _quaneniaCacheDir = pythonEnvironmentOptions.QuaneniaCacheDirectory.UncPath;

        // The deployments and functions packages live inside site-packages, so the venv
        // interpreter can import them: lib/site-packages on Windows, lib/python3.11/site-packages
        // elsewhere (the 3.11 of the interpreter library the options name).
        _sitePackagesDir = OperatingSystem.IsWindows() ? Path.Combine(_venvPath, "lib", "site-packages") : Path.Combine(_venvPath, "lib", "python3.11", "site-packages");
        _appDevDir = Path.Combine(_sitePackagesDir, "deployments");
        _functionsDevDir = Path.Combine(_sitePackagesDir, "functions");
        // _scriptDir is the source of the interpreter scripts, while _newScriptDir under the base
        // path is the working copy that every venv command below runs from.
        _scriptDir = pythonEnvironmentOptions.PythonInterpreterScriptsPath.UncPath;
        _newScriptDir = Path.Combine(_baseDir, "PythonInterpreterScripts");
        _pythonPath = pythonEnvironmentOptions.PythonExecutablePath.UncPath;
    }

    public override async Task InitializeEnvironmentAsync(bool isUserRequest = false)
    {
        // Clients that are not logged in return before taking the lock, leaving CompletionSource
        // as it was.
        if (!JaldaLinContext.IsServer && !JaldaLinContext.IsUserLoggedIn)
            return;

        await _initLock.WaitAsync();
        try
        {
            // Each run gets a fresh completion source, so waiters see this run finish rather than
            // an earlier one.
            CompletionSource = new TaskCompletionSource();
            SetupEnvironmentOptions();
            // A cloud server uses the packaged environment as it is, and none of the steps below
            // run.
            if (JaldaLinContext.IsCurrentlyRunningOnCloud && JaldaLinContext.IsServer)
            {
                TrySetResult();
                _logger?.LogInformation(
                    "PythonEnvironmentManager: cloud deployment detected — using pre-packaged Python environment (no regeneration).");
                return;
            }

            // When a Python library is set, this blocks until the GIL can be taken and then
            // releases it at once.
            if (!string.IsNullOrWhiteSpace(Runtime.PythonDLL))
            {
                using (Py.GIL())
                {
                }
            }

            // A missing interpreter ends the run; the catch below logs it and still calls
            // TrySetResult.
            if (!FilePath.FileExists(_pythonPath))
            {
                throw new FileNotFoundException(
                    $"The file path '{_pythonPath}' of the Python executable is either wrong or not provided.");
            }

            string destScriptDir = _newScriptDir;

            // Deleting the old copy first means the copy below mirrors the source exactly. A
            // failed delete is only logged, and the copy is attempted anyway.
            try
            {
                if (Directory.Exists(destScriptDir))
                {
                    Directory.Delete(destScriptDir, true);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex.Message);
            }

            try
            {
                CopyDirectory(_scriptDir, destScriptDir, true);
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error occurred while copying PythonInterpreterScripts: {0}", ex.Message);
            }

            // Each command arrives as one string and is split on spaces, then run in the venv from
            // the script copy. Null output or error text becomes an empty string.
            await CleanExistingSetupAsync(_logger, _wrapperDir, _appDevDir, _functionsDevDir,
                _quaneniaCacheDir,
                async cmd =>
                {
                    string[] parts = cmd.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var (outVal, errVal) = await ExecVenvAllOutputAsync(_venvPath, _newScriptDir, -1, parts);
                    return (outVal ?? string.Empty, errVal ?? string.Empty);
                }, isUserRequest);

            await CopyStandardDependenciesAsync(_newScriptDir, _sitePackagesDir, true);
            // tools.py is written into site-packages so the venv interpreter can import it as a
            // top-level module.
            GenerateTools(Path.Combine(_sitePackagesDir, "tools.py"));

            await SetupEnvironment();

            (_deploymentsDir, _functionsDir) = SetWrapperPaths(_wrapperDir);

            // Without a deployments directory, the run ends as a success without reloading any
            // deployment module.
            if (!Directory.Exists(_deploymentsDir))
            {
                _logger?.LogInformation("Python Environment initialized successfully without any Deployed APIs." +
                                        "If you intend to use deployed wrappers, please make sure your APIs are deployed in catalog.");
                TrySetResult();
                return;
            }

            ReloadDeploymentModule(_logger);

            _logger?.LogInformation("Python Environment initialized successfully with updated API wrappers.");
            TrySetResult();
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, ex.Message);
            TrySetResult();
        }
        finally
        {
            // Released in finally so a failed run does not block the next one.
            _initLock.Release();
        }
    }

    /// <summary>
    /// Forward slashes replace backslashes in the package path, and every generator command runs
    /// through the venv from the script copy.
    /// </summary>
    private async Task GenerateDeploymentsWrappers()
    {
        await GenerateHighLevelWrappersAsync(_deploymentsDir, _appDevDir.Replace("\\", "/"),
            WrapperType.Deployments, _newScriptDir, async args =>
            {
                var result = await ExecVenvAsync(_venvPath, _newScriptDir, args);
                return result;
            }, _logger);
    }

    private async Task GenerateFunctionsWrappers()
    {
        await GenerateHighLevelWrappersAsync(_functionsDir, _functionsDevDir.Replace("\\", "/"),
            WrapperType.Functions, _newScriptDir, async args =>
            {
                var result = await ExecVenvAsync(_venvPath, _newScriptDir, args);
                return result;
            }, _logger);
    }

    /// <summary>
    /// The venv is created first, then pip is upgraded inside it, then the bundled requirements.txt
    /// and the user's requirements text are installed, and the wrapper directory is created last.
    /// </summary>
    private async Task SetupEnvironment()
    {
        await CreateVenvAsync(_pythonPath, _venvPath, _newScriptDir, _logger);
        await UpgradePipAsync(_venvPath, _newScriptDir);
        await InstallRequirementsAsync(_venvPath, _newScriptDir, Path.Combine(_newScriptDir, "requirements.txt"), _logger);
        // The ! is backed by SetupEnvironmentOptions, which assigns a non-null value earlier in
        // the same run.
        await InstallUserRequirementsAsync(_venvPath, _newScriptDir, JaldaLinContext.PythonEnvironmentOptions!.RequirementsText, _logger);
        CreateDirectories();
    }


    private void CreateDirectories()
    {
        Directory.CreateDirectory(_wrapperDir);
    }

}
