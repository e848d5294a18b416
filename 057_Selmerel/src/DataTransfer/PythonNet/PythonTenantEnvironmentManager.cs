/*
 * Builds a per-tenant Python virtual environment under the tenant's folder and generates its
 * wrapper modules. The constructor fills in the shared options if absent and starts
 * InitializeEnvironmentAsync, which derives every tenant path first. It then refreshes the
 * interpreter scripts, cleans old output and copies the shared .venv before installing into it.
 * The global functions package is installed under the global manager's InstallGate and given
 * tenant constants, then wrappers, tools.py and, when a deployments folder exists, deployment
 * wrappers are generated.
 */
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using Python.Runtime;
using System.Collections.Concurrent;
using System.Runtime;

namespace Selmerel.DataTransfer.PythonNet;

public sealed class PythonTenantEnvironmentManager : PythonEnvironmentManagerBase
{
    private readonly ILogger<PythonEnvironmentManager> _logger;
    private readonly PythonGlobalEnvironmentManager    _globalMgr;
    private readonly string                            _tenantName;

    /* --------------------------------------------------------------
       per-tenant paths (assigned in SetupEnvironmentOptions)
       -------------------------------------------------------------- */
    private string _baseDir       = string.Empty;
    private string _tenantDir     = string.Empty;
    private string _venvPath      = string.Empty;
    private string _wrapperDir    = string.Empty;
    private string _appDevDir     = string.Empty;
    private string _functionsDevDir = string.Empty;
    private string _quaneniaCacheDir = string.Empty;
    private string _sitePackagesDir = string.Empty;
    private string _scriptDir     = string.Empty;
    private string _newScriptDir  = string.Empty;
    private string _pythonPath    = string.Empty;
    /// <summary>
    /// These two are set from SetWrapperPaths during initialization, not in
    /// SetupEnvironmentOptions, and stay empty until then.
    /// </summary>
    private string _deploymentsDir = string.Empty;
    private string _functionsDir  = string.Empty;

    /* --------------------------------------------------------------
       ctor
       -------------------------------------------------------------- */
    public PythonTenantEnvironmentManager(
        string tenantName,
        PythonGlobalEnvironmentManager globalMgr,
        ILogger<PythonEnvironmentManager> logger = null)
    {
        // _tenantName has to be set before initialization starts, because every tenant path is
        // combined from it.
        _tenantName = tenantName;
        _globalMgr  = globalMgr;
        _logger     = logger;

        // Options are created only when none are set, so an instance already set by
        // InitializePythonEnvironmentOptions is kept.
        if (JaldaLinContext.PythonEnvironmentOptions == null)
            JaldaLinContext.PythonEnvironmentOptions = PythonNetEnvironmentOptions.CreatePaths();

        // The task is not awaited, so the constructor returns at the first incomplete await.
        // Failures then end in that task, and only those inside the method's try block are logged.
        InitializeEnvironmentAsync(false);
    }

    /* -------------------------------------------------------------- */
    private void SetupEnvironmentOptions()
    {
        var o   = JaldaLinContext.PythonEnvironmentOptions;

        // All tenant paths come from the shared options. The site-packages path is the venv
        // layout of the platform (lib/site-packages on Windows, lib/python3.11/site-packages elsewhere).
        _baseDir     = o.BasePythonFilesPath.UncPath;
        // With base path B and tenant acme, the venv is B/acme/venv and the wrappers are in
        // B/acme/wrappers.
        _tenantDir   = Path.Combine(_baseDir, _tenantName);
        _venvPath    = Path.Combine(_tenantDir, "venv");
        _wrapperDir  = Path.Combine(_tenantDir, "wrappers");

        _quaneniaCacheDir = Path.Combine(_tenantDir, "Package Repository");

        _scriptDir   = o.PythonInterpreterScriptsPath.UncPath;
        _newScriptDir= Path.Combine(_tenantDir, "PythonInterpreterScripts");
        _pythonPath  = o.PythonExecutablePath.UncPath;

        _sitePackagesDir = OperatingSystem.IsWindows() ? Path.Combine(_venvPath, "lib", "site-packages") : Path.Combine(_venvPath, "lib", "python3.11", "site-packages");
        // The deployments and functions dev folders sit inside site-packages, where the venv's
        // Python can import them by name.
        _appDevDir       = Path.Combine(_sitePackagesDir, "deployments");
        _functionsDevDir = Path.Combine(_sitePackagesDir, "functions");

    }

    /// <summary>
    /// Tries the first environment in the current tenant's configuration, then the current
    /// server's, then the CreatePaths defaults. The result is stored only when nothing is set yet.
    /// </summary>
    public static void InitializePythonEnvironmentOptions()
    {
        // if JaldaLinContext.PythonEnvironmentOptions is null, initialize from config or CreatePaths
        var opts = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations?.PythonNetEnvironments?.FirstOrDefault()
                   ?? JaldaLinContext.Client.Servers?.Current?.GeneralConfigurations?.PythonNetEnvironments?.FirstOrDefault()
                   ?? PythonNetEnvironmentOptions.CreatePaths();

        if (JaldaLinContext.PythonEnvironmentOptions == null)
            JaldaLinContext.PythonEnvironmentOptions = opts;
    }

    /* --------------------------------------------------------------
       public entry-point   (ctor → here)
       -------------------------------------------------------------- */
    public override async Task InitializeEnvironmentAsync(bool isUserRequest = false)
    {
        // Runs outside the try block, so a failure while deriving paths is not logged here.
        SetupEnvironmentOptions();

        try
        {
            if (!string.IsNullOrWhiteSpace(Runtime.PythonDLL))
            {
                using (Py.GIL())   // single call – guarantees Python is initialised
                {
                }
            }

            PrepareInterpreterScripts();

            await CleanExistingSetupAsync(
                _logger,
                _wrapperDir,            _appDevDir,
                _functionsDevDir,       _quaneniaCacheDir,
                async cmd =>
                {
                    // The command string is split on spaces with empty entries dropped, so "pip
                    // list" becomes two arguments.
                    var (o, e) = await ExecVenvAllOutputAsync(_venvPath, _newScriptDir, -1, cmd.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    return (o, e);
                },
                isUserRequest: isUserRequest,
                preserveFunctionsDevDir: true);

            // SetupEnvironment deletes and recopies the venv, so the functions package and
            // dependencies must be installed after it or they would be wiped.
            await SetupEnvironment();
            await InstallGlobalFunctionsPackageAsync();      // ★ global functions package
            await CopyStandardDependenciesAsync(_newScriptDir, _sitePackagesDir, false);

            await CleanAndGenerateAsync(
                _newScriptDir,
                _wrapperDir,
                async args => (await ExecVenvAsync(_venvPath, _newScriptDir, args)),
                _logger);
            
            // 3. Set environment paths
            var (appDevDir, funcDevDir) = SetWrapperPaths(_wrapperDir); // (deployments, functions)

            _deploymentsDir = appDevDir; 
            _functionsDir = funcDevDir;

            GenerateTools(Path.Combine(_sitePackagesDir, "tools.py"));

            // Without a deployments folder initialization ends here, so deployment wrappers are
            // not generated and the module is not reloaded.
            if (!Directory.Exists(_deploymentsDir))
            {
                _logger?.LogDebug("Tenant {tenant}: environment ready (no deployments).", _tenantName);
                return;
            }

            await GenerateDeploymentsWrappers();
            ReloadDeploymentModule(_logger);

            _logger?.LogDebug("Tenant {tenant}: environment initialised with updated wrappers.", _tenantName);
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, so an awaiting caller sees a completed task even
            // when the environment is only partly built.
            _logger?.LogError(ex, "Tenant {tenant}: environment init failed: {msg}", _tenantName, ex.Message);
        }
    }

    /// <summary>
    /// Replaces the tenant copy of the interpreter scripts with a fresh copy from the shared
    /// folder. A failed delete is ignored and a failed copy is only logged.
    /// </summary>
    private void PrepareInterpreterScripts()
    {
        if (!Directory.Exists(_newScriptDir))
            Directory.CreateDirectory(_newScriptDir);

        // purge old content
        try { if (Directory.Exists(_newScriptDir)) Directory.Delete(_newScriptDir, true); }
        catch { /* ignore best effort */ }

        try { CopyDirectory(_scriptDir, _newScriptDir, true); }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error copying PythonInterpreterScripts: {0}", ex.Message);
        }
    }

    private async Task SetupEnvironment()
    {
        CopyGenericVenv();
        await InstallUserRequirementsAsync(_venvPath, _newScriptDir, 
            JaldaLinContext.PythonEnvironmentOptions.RequirementsText, _logger);
        CreateDirectories();
    }

    /// <summary>
    /// Takes the .venv under SharedPythonAssetsPath, the same folder name PythonSharedAssetsBuilder
    /// writes, and replaces the tenant venv with it. A missing source or failed copy is rethrown
    /// and stops initialization through the caller's catch.
    /// </summary>
    private void CopyGenericVenv()
    {
        var env     = JaldaLinContext.PythonEnvironmentOptions;
        var srcRoot = env.SharedPythonAssetsPath.UncPath;
        var src     = Path.Combine(srcRoot, ".venv");

        if (!Directory.Exists(src))
        {
            _logger?.LogError("Shared generic venv not found at {0}", src);
            throw new DirectoryNotFoundException(src);
        }

        try
        {
            if (Directory.Exists(_venvPath))
                Directory.Delete(_venvPath, true);

            CopyDirectory(src, _venvPath, true);
            _logger?.LogDebug("Copied generic venv for tenant {0}", _tenantName);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Failed to copy generic venv for tenant {0}", _tenantName);
            throw;
        }
    }

    private void CreateDirectories()
    {
        Directory.CreateDirectory(_wrapperDir);
    }

    private async Task InstallGlobalFunctionsPackageAsync()
    {
        // The gate is held only around the pip call and released in finally, so a failing install
        // cannot block other waiters on the same global manager.
        await _globalMgr?.InstallGate.WaitAsync();                     // optional: avoid pip conflicts
        try
        {
            if (Directory.Exists(_globalMgr.FunctionsPackagePath))
                await ExecVenvAsync(_venvPath, _newScriptDir, new []
                {
                    "-m", "pip", "install", $"\"{_globalMgr.FunctionsPackagePath}\""
                });
        }
        finally { _globalMgr?.InstallGate.Release(); }
        // Runs after the gate is released, even when nothing was installed. If the venv has no
        // functions folder, it only warns.
        RewriteFunctionsConstants();
    }

    /// <summary>
    /// Overwrites constants.py in the installed functions package with tenant URLs. For server base
    /// S and tenant acme, it writes S/acme/api/publishing, S and S/acme. It also copies
    /// lorlavia_client_manager.py from the tenant scripts when present. Errors only produce a
    /// warning.
    /// </summary>
    private void RewriteFunctionsConstants()
    {
        try
        {
            var funcPkgParrent= Path.Combine(_sitePackagesDir, "functions");
            if ( !Directory.Exists(funcPkgParrent))
            {
                _logger?.LogWarning("Functions package not found in venv for tenant {0}", _tenantName);
                return;
            }

            var serverUrl = EndpointBaseUrl.ServerBaseUrlWithoutTenant; // e.g. https://server.example
            var deployedUrl = $"{serverUrl}/{_tenantName}/api/publishing";
            var functionUrl = $"{serverUrl}/{_tenantName}";
            var constantsLines = new[]
            {
                $"DEPLOYED_BASE_URL = \"{deployedUrl}\"",
                $"SERVER_BASE_URL = \"{serverUrl}\"",
                $"FUNCTION_BASE_URL = \"{functionUrl}\""
            };

            // 3. write them to the target file
            var constantsPath = Path.Combine(funcPkgParrent, "constants.py");
            File.WriteAllLines(constantsPath, constantsLines);

            var lorlaviaClientManagerPath = System.IO.Path.Combine(_newScriptDir, "api_wrappers", "static", "lorlavia_client_manager.py");
            if (System.IO.File.Exists(lorlaviaClientManagerPath))
            {
                System.IO.File.Copy(lorlaviaClientManagerPath, System.IO.Path.Combine(funcPkgParrent, "lorlavia_client_manager.py"), true);
            }

        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, "Failed to override constants.py for tenant {0}", _tenantName);
        }
    }

    /* --------------------------------------------------------------
       Deployment wrapper generation
       -------------------------------------------------------------- */
    private async Task GenerateDeploymentsWrappers()
    {
        // The plugin folder is passed with forward slashes, so C:\x\deployments becomes
        // C:/x/deployments.
        await GenerateHighLevelWrappersAsync(
            _deploymentsDir,
            _appDevDir.Replace("\\", "/"),                        // plugin folder
            WrapperType.Deployments,
            _newScriptDir,
            async args => await ExecVenvAsync(_venvPath, _newScriptDir, args),
            _logger);
    }
}
