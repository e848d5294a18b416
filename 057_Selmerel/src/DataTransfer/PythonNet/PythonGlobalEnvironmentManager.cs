/*
 * Sets up the process-wide Python environment. At construction it resolves every path from the
 * first configured PythonNetEnvironmentOptions, or from CreatePaths when none is configured, and
 * publishes those options on JaldaLinContext. InitializeEnvironmentAsync copies missing shared
 * assets locally, recreates the functions output folder, and compares a SHA-256 of
 * requirements.txt with a stored hash to decide whether to delete the cached venv directory. It
 * then re-copies the interpreter scripts, copies the standard dependencies and writes tools.py
 * into site-packages, saves the new hash and completes CompletionSource. The build-venv helpers
 * run the venv's own interpreter by path through ExecSysPythonAsync.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Python.Runtime;
using Selmerel.DataTransfer.PythonNet.Wrappers;

namespace Selmerel.DataTransfer.PythonNet;

/// <summary>
/// Sealed class responsible for bootstrapping and maintaining the global Python runtime
/// environment and generating Functions wrapper artifacts at startup.
/// </summary>
public sealed class PythonGlobalEnvironmentManager : PythonEnvironmentManagerBase
{
    /// <summary>
    /// Absolute UNC/UNIX path that contains the generated Functions package.
    /// </summary>
    public string FunctionsPackagePath => _functionsOutputDir;

    /// <summary>
    /// Root path of the ephemeral build virtual-environment.
    /// </summary>
    public string BuildVenvPath => _buildEnvDir;

    /// <summary>
    /// site-packages directory of the build virtual-environment.
    /// </summary>
    public string BuildSitePackagesPath => _sitePackagesDir;

    /// <summary>
    /// The logger uses the PythonEnvironmentManager category rather than this class's own type.
    /// </summary>
    private readonly ILogger<PythonEnvironmentManager>? _logger;

    // ------------------------------
    //  Fields & Configuration
    // ------------------------------

    private string? _baseDir = string.Empty;
    private string? _globalDir = string.Empty;
    private string? _buildEnvDir = string.Empty;
    private string? _functionsOutputDir = string.Empty;
    private string? _scriptDir = string.Empty;
    private string? _pythonExePath = string.Empty;
    private string? _venvPath = string.Empty;
    private string? _wrapperDir = string.Empty;
    private string? _sitePackagesDir = string.Empty;
    private string? _newScriptDir = string.Empty;


    /// <summary>
    /// A semaphore with one permit that this class never acquires itself; callers wrap install work
    /// in WaitAsync and Release so only one install runs at a time.
    /// </summary>
    public readonly SemaphoreSlim InstallGate = new(1, 1);

    public PythonGlobalEnvironmentManager(
        ILogger<PythonEnvironmentManager>? logger = null)
    {
        _logger = logger;
        SetupEnvironmentOptions();
    }

    // ------------------------------
    //  Initialisation
    // ------------------------------

    private void SetupEnvironmentOptions()
    {
        // Tenant-specific configuration is tried first; the current server's configuration is used
        // only when the tenant lookup yields null.
        var environments =
            JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations ??
            JaldaLinContext.Client.Servers?.Current?.GeneralConfigurations;
        var option = environments?.PythonNetEnvironments?.FirstOrDefault();
        // Only the first configured environment is used; any further entries are ignored.
        option ??= PythonNetEnvironmentOptions.CreatePaths();

        JaldaLinContext.PythonEnvironmentOptions = option;

        _baseDir = option.BasePythonFilesPath.UncPath;
        _pythonExePath = option.PythonExecutablePath.UncPath;
        _scriptDir = option.PythonInterpreterScriptsPath.UncPath;
        _venvPath = option.EnvPath.UncPath;
        _wrapperDir = Path.Combine(_baseDir, "wrappers");
        // site-packages is assumed to use the lib/python3.11 layout of a Python 3.11 venv.
        _sitePackagesDir = Path.Combine(_venvPath!, "lib", "python3.11",
            "site-packages");
        _newScriptDir = Path.Combine(_baseDir, "PythonInterpreterScripts");
        _globalDir = Path.Combine(_baseDir, "Global");

        // The build venv and the runtime venv share one directory, so deleting the build env also
        // deletes the runtime venv.
        _buildEnvDir = _venvPath;
        _functionsOutputDir = Path.Combine(_globalDir, "functions");
    }

    public override async Task InitializeEnvironmentAsync(bool isUserRequest = false)
    {
        try
        {
            CopySharedAssetsToLocalBaseDir();

            // Fresh transient output dir per run
            if (Directory.Exists(_functionsOutputDir))
                Directory.Delete(_functionsOutputDir, true);
            // Created after deletion so every run starts with an empty functions folder, which
            // InstallGeneratedPackagesIntoVenvAsync checks for before installing it.
            Directory.CreateDirectory(_functionsOutputDir);

            // Reuse the cached build venv unless the requirements changed
            var reqPath = Path.Combine(_scriptDir, "requirements.txt");
            var hashPath = Path.Combine(_globalDir, ".req_hash");
            var curHash = ComputeFileHash(reqPath);
            // A rebuild is needed if the venv folder is missing, no hash was saved, or the digest
            // differs; for example, editing requirements.txt changes its SHA-256 so the stored
            // text no longer matches.
            var needsRebuild = !Directory.Exists(_buildEnvDir) ||
                               !File.Exists(hashPath) ||
                               File.ReadAllText(hashPath) != curHash;

            if (needsRebuild)
            {
                if (Directory.Exists(_buildEnvDir))
                    Directory.Delete(_buildEnvDir, true);
                // The new hash is stored only after the steps below succeed, so a failure
                // leaves the rebuild pending.
            }
            else
            {
                _logger?.LogDebug("Reusing cached build venv for global Functions generation.");
            }

            // The scripts must be copied first, because the dependency copy below reads from the
            // copied script folder.
            PrepareInterpreterScripts();
            
            // false means the functions stub file is not written into site-packages.
            await CopyStandardDependenciesAsync(_newScriptDir, _sitePackagesDir, false);
            
            GenerateTools(Path.Combine(_sitePackagesDir, "tools.py"));

            // The hash is saved only after the steps above succeed, so a failed run leaves the
            // rebuild pending for the next call.
            if (needsRebuild)
                File.WriteAllText(hashPath, curHash);

            _logger?.LogInformation("Global Python environment initialised successfully (without deployment wrappers).");
            // The completion source is signalled only on success; the catch below rethrows without
            // completing it.
            TrySetResult();

            _logger?.LogInformation("Global Functions wrappers generated successfully at {0}", _functionsOutputDir);
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Failed to create global Functions wrappers: {0}", e.Message);
            throw;
        }
    }

    /// <summary>
    /// Replaces the working script copy with a fresh copy of the configured scripts. Both steps are
    /// best-effort: a failed delete leaves the old files to be overwritten, and a failed copy is
    /// only logged.
    /// </summary>
    private void PrepareInterpreterScripts()
    {
        try
        {
            if (Directory.Exists(_newScriptDir))
                Directory.Delete(_newScriptDir, true);
        }
        catch
        {
            /* best-effort */
        }
        
        try
        {
            CopyDirectory(_scriptDir, _newScriptDir, true);
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Error occurred while copying PythonInterpreterScripts: {0}", e.Message);
        }
    }

    // ------------------------------
    //  Environment bootstrap helpers
    // ------------------------------

    private async Task SetupRuntimeEnvironmentAsync()
    {
        // Only the directory's existence is checked, so any existing folder counts as an already
        // prepared venv.
        if (Directory.Exists(_venvPath)) return;

        await CreateVenvAsync(_pythonExePath, _venvPath, _newScriptDir, _logger);
        await UpgradePipAsync(_venvPath, _newScriptDir);
        await InstallRequirementsAsync(_venvPath, _newScriptDir, Path.Combine(_newScriptDir, "requirements.txt"),
            _logger);
    }

    /// <summary>
    /// Fills the build venv by copying a shared prebuilt .venv when one exists, which avoids
    /// running venv creation, and otherwise runs python -m venv. pip is upgraded either way.
    /// </summary>
    private async Task CreateBuildVenvAsync()
    {
        try
        {
            // Prefer seeding from shared prebuilt generic venv to save time
            var sharedBase = JaldaLinContext.PythonEnvironmentOptions?.SharedPythonAssetsPath.UncPath;
            var genericVenv = string.IsNullOrWhiteSpace(sharedBase)
                ? null
                : Path.Combine(sharedBase, ".venv");

            if (!string.IsNullOrWhiteSpace(genericVenv) && Directory.Exists(genericVenv))
            {
                CopyDirectory(genericVenv, _buildEnvDir);
                _logger?.LogDebug("Seeded build venv by copying generic_venv from {src} to {dst}", genericVenv,
                    _buildEnvDir);
            }
            else
            {
                await ExecSysPythonAsync(_pythonExePath, _scriptDir, "-m", "venv", $"\"{_buildEnvDir}\"");
                _logger?.LogDebug("Created build venv in {0}", _buildEnvDir);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a copy that stopped partway, leads to running python -m venv
            // over the same directory.
            _logger?.LogDebug(ex, "Failed to seed .build_env by copying – fallback to creating a new venv.");
            await ExecSysPythonAsync(_pythonExePath, _scriptDir, "-m", "venv", $"\"{_buildEnvDir}\"");
        }

        // Upgrade pip in the build env
        await ExecuteBuildEnvPythonAsync("-m", "pip", "install", "--upgrade", "pip");
    }

    private async Task GenerateLowLevelWrappersAsync()
    {
        // Generated wrappers live inside the build venv directory and are cleared before each
        // generation.
        var wrappersDir = Path.Combine(_buildEnvDir!, "wrappers");

        if (Directory.Exists(wrappersDir))
            Directory.Delete(wrappersDir, true);

        Directory.CreateDirectory(wrappersDir);

        await ExecuteBuildEnvPythonAsync("-m", "pip", "uninstall", "-y", "cp_apis");

        var request = GenerateApiWrappersRequest.CreateGenerateApiWrappersRequest();
        // The deployed URL is blanked, so the script receives an empty value for it and only the
        // functions and server URLs from the request.
        request.DeployedSwaggerUrl = string.Empty;

        // Use the build env's venv python explicitly when invoking generation scripts
        var genScript = Path.Combine(_newScriptDir!, "api_wrappers", "generate_api_wrappers.py");
        var argsJson = JsonSerializer.Serialize(new
        {
            deployedSwaggerUrl = request.DeployedSwaggerUrl,
            functionsSwaggerUrl = request.FunctionsSwaggerUrl,
            serverSwaggerUrl = request.ServerSwaggerUrl,
            outputPath = wrappersDir
        }).Replace("\"", "\\\"");

        await ExecuteBuildEnvPythonAsync($"\"{genScript}\"", $"\"{argsJson}\"");
    }

    private async Task ExecuteBuildEnvPythonAsync(params string[] args)
    {
        // Venvs place the interpreter under Scripts on Windows and under bin elsewhere.
        var pythonInVenv = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? Path.Combine(_buildEnvDir!, "Scripts", "python.exe")
            : Path.Combine(_buildEnvDir!, "bin", "python");

        // Passing the venv's interpreter path makes the system-python runner execute inside the
        // venv.
        await ExecSysPythonAsync(pythonInVenv!, _newScriptDir!, args);
    }

    /// <summary>
    /// Throws DirectoryNotFoundException unless low-level wrappers were generated first; the
    /// functions output folder is installed as a second package only when it exists.
    /// </summary>
    public async Task InstallGeneratedPackagesIntoVenvAsync()
    {
        var canIds = Path.Combine(_buildEnvDir!, "wrappers", "cp_apis");
        if (!Directory.Exists(canIds))
            throw new System.IO.DirectoryNotFoundException(canIds);

        await ExecuteBuildEnvPythonAsync("-m", "pip", "install", $"\"{canIds}\"");

        if (Directory.Exists(_functionsOutputDir))
            await ExecuteBuildEnvPythonAsync("-m", "pip", "install", $"\"{_functionsOutputDir}\"");
    }

    /// <summary>
    /// Hex SHA-256 of the file contents, used as the text saved in .req_hash.
    /// </summary>
    private static string ComputeFileHash(string filePath) => PyEnvUtils.ComputeSha256(filePath);

    /// <summary>
    /// Copies the shared assets' top-level folders and files into the local base directory only
    /// where no item of that name already exists. Existing local copies are never refreshed from
    /// the shared location, and a failure on one entry is ignored so the rest are still tried.
    /// </summary>
    private void CopySharedAssetsToLocalBaseDir()
    {
        var sharedBase = JaldaLinContext.PythonEnvironmentOptions?.SharedPythonAssetsPath.UncPath;
        if (string.IsNullOrWhiteSpace(sharedBase) || !Directory.Exists(sharedBase))
            return;

        foreach (var dir in Directory.GetDirectories(sharedBase))
        {
            var name = Path.GetFileName(dir);
            var target = Path.Combine(_baseDir!, name);
            if (!Directory.Exists(target))
            {
                try
                {
                    CopyDirectory(dir, target);
                }
                catch
                {
                    /* ignore */
                }
            }
        }

        foreach (var file in Directory.GetFiles(sharedBase))
        {
            var target = Path.Combine(_baseDir!, Path.GetFileName(file));
            if (!File.Exists(target))
            {
                try
                {
                    File.Copy(file, target);
                }
                catch
                {
                    /* ignore */
                }
            }
        }
    }

   
}
