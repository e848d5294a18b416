/*
 * Builds a shared Python asset folder. It initialises a global environment and moves or copies its
 * build venv into outputDir/.venv, then copies the functions package, any wrappers and the
 * interpreter scripts. Last, it writes meta.json with a requirements hash and the build time. Each
 * destination is deleted before copying because CopyDirectory only adds and overwrites files, so
 * stale ones would otherwise remain.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.PythonNet;
using Selmerel.DataTransfer;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Selmerel.DataTransfer.PythonNet;

public static class PythonSharedAssetsBuilder
{
    public static async Task BuildAsync(string outputDir, ILogger<PythonEnvironmentManager> logger = null)
    {
        // 1) initialise a *global-only* environment
        var globalMgr = new PythonGlobalEnvironmentManager(logger);
        await globalMgr.InitializeEnvironmentAsync();

        var opts         = PythonNetEnvironmentOptions.CreatePaths();          // for PythonScripts path
        var pythonScripts = opts.PythonInterpreterScriptsPath.UncPath;
        var requirementsTxt = Path.Combine(pythonScripts, "requirements.txt");

        // 2) copy stuff --------------------------------------------------------
        var destVenv = Path.Combine(outputDir, ".venv");

        // Directory.Move throws when the destination exists, so an earlier .venv is removed first.
        // CreateDirectory then ensures the parent of the move target exists.
        if (Directory.Exists(destVenv))
            Directory.Delete(destVenv, true);

        Directory.CreateDirectory(outputDir);

        // venv  (moved, or copied when the move fails)
        var globalVenvDir = globalMgr.BuildVenvPath;
        // A move fails across volumes. The copy fallback then leaves the source in place if it
        // cannot be deleted.
        try
        {
            // First try to just rename/move it
            Directory.Move(globalVenvDir, destVenv);
        }
        catch (Exception)
        {
            // If rename fails, copy to destination, then try to delete the original
            CopyDirectory(globalVenvDir, destVenv, true);
            try
            {
                Directory.Delete(globalVenvDir, true);
            }
            catch
            {
                // If we can't delete the original, that's fine
                // The important thing is we have a copy in destVenv
            }
        }

        // functions
        var functionsDestDir = Path.Combine(outputDir, "functions");
        // When the global manager has no functions package, nothing is copied and an existing
        // functions folder in outputDir is kept.
        if (Directory.Exists(globalMgr.FunctionsPackagePath))
        {
            if (Directory.Exists(functionsDestDir))
                Directory.Delete(functionsDestDir, true);
            CopyDirectory(globalMgr.FunctionsPackagePath, functionsDestDir, true);
        }

        // 3) copy global wrappers & interpreter scripts -----------------------
        var sourceWrappers = Path.Combine(globalMgr.BuildVenvPath, "wrappers");
        if (Directory.Exists(sourceWrappers))
        {
            var wrapDest = Path.Combine(outputDir, "wrappers");
            if (Directory.Exists(wrapDest)) Directory.Delete(wrapDest, true);
            CopyDirectory(sourceWrappers, wrapDest, true);
        }

        var scriptDest = Path.Combine(outputDir, "PythonInterpreterScripts");
        if (Directory.Exists(scriptDest)) Directory.Delete(scriptDest, true);
        // Unlike the optional folders, the scripts are always copied, so a missing scripts folder
        // throws DirectoryNotFoundException here.
        CopyDirectory(pythonScripts, scriptDest , true);

        // 4) meta.json ---------------------------------------------------------
        var meta = new
        {
            RequirementsHash = PyEnvUtils.ComputeSha256(requirementsTxt),
            BuiltUtc = DateTime.UtcNow
        };
        // Stores PyEnvUtils.ComputeSha256 of the scripts' requirements.txt plus the UTC build
        // time, serialised with indentation.
        var metaPath = Path.Combine(outputDir, "meta.json");
        var metaJson = JsonSerializer.Serialize(meta,
            new JsonSerializerOptions {WriteIndented = true});
        await File.WriteAllTextAsync(metaPath, metaJson);
    }

    /// <summary>
    /// Recursive copy that creates destinationDir and overwrites same-named files but never deletes
    /// extra ones. A missing source throws DirectoryNotFoundException.
    /// </summary>
    private static void CopyDirectory(string sourceDir, string destinationDir, bool overwrite = true)
    {
        var dir = new DirectoryInfo(sourceDir);
        if (!dir.Exists) throw new DirectoryNotFoundException(sourceDir);
        Directory.CreateDirectory(destinationDir);

        foreach (var file in dir.GetFiles())
            file.CopyTo(Path.Combine(destinationDir, file.Name), overwrite);

        foreach (var sub in dir.GetDirectories())
            CopyDirectory(sub.FullName, Path.Combine(destinationDir, sub.Name), overwrite);
    }
}
