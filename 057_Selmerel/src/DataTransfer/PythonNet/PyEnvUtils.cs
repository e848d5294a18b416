/*
 * Runs Python tooling as child processes and prepares a virtual environment around it: venv
 * creation, pip installs, copying helper scripts into site-packages, and generating API wrapper
 * packages. Each process launch goes through RunProcessAsync, which buffers stdout and stderr line
 * by line through event handlers, waits for exit, cuts each stream to its first few lines, and
 * throws with that text on a non-zero exit code. The venv helpers derive the interpreter path from
 * the venv folder for the current operating system and set PYTHONPATH to the working directory.
 * Arguments are joined with single spaces, so callers wrap paths in double quotes themselves.
 * Wrapper generation and package install take a command delegate instead of a venv path, so the
 * caller decides how the interpreter is invoked.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using Selmerel.DataTransfer.PythonNet.Wrappers;

namespace Selmerel.DataTransfer.PythonNet
{
    #region Environment Utils

    /// <summary>
    /// Environment helpers: processes, hashes, logging, venv orchestration.
    /// </summary>
    static class PyEnvUtils
    {
        /// <summary>
        /// Copies the files of each folder first and then recurses into each subdirectory, placing
        /// it in a same-named folder under the destination; existing target files are replaced only
        /// when overwrite is true.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir, bool overwrite = true)
        {
            var dir = new DirectoryInfo(sourceDir);

            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory not found: " + sourceDir);

            // CreateDirectory does nothing when the folder already exists, so copying into an
            // existing tree merges into it.
            Directory.CreateDirectory(destinationDir);

            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath, overwrite);
            }

            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir, overwrite);
            }
        }

        /// <summary>
        /// maxLines caps the lines kept from each stream, both in the returned tuple and in the
        /// exception message; zero or less keeps the whole output.
        /// </summary>
        public static async Task<(string stdout, string stderr)> RunProcessAsync(
            ProcessStartInfo startInfo, int maxLines = 5)
        {
            using var process = new Process { StartInfo = startInfo };

            var outSb = new StringBuilder();
            var errSb = new StringBuilder();
            // The handlers are attached before Start and the asynchronous reads begin right after
            // it, so output lines are collected into the builders as they arrive.
            AttachLoggingHandlers(process, outSb, errSb);

            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            await process.WaitForExitAsync();

            string out_ = Trim(outSb.ToString(), maxLines);
            string err_ = Trim(errSb.ToString(), maxLines);

            // On failure the message is stderr alone when stdout is blank, otherwise both streams
            // with labels; for example, exit code 1 with empty stdout and one stderr line throws
            // an exception whose message is just that line.
            if (process.ExitCode != 0)
            {
                var msg = string.IsNullOrWhiteSpace(out_)
                    ? err_
                    : $"Output:\n{out_}\nError:\n{err_}";

                throw new Exception(msg);
            }

            return (out_, err_);
        }

        public static void AttachLoggingHandlers(Process process, StringBuilder outSb, StringBuilder errSb)
        {
            process.OutputDataReceived += (_, e) =>
            {
                // Data is null when the stream closes, so only real lines are appended.
                if (e.Data != null) outSb.AppendLine(e.Data);
            };

            process.ErrorDataReceived += (_, e) =>
            {
                if (e.Data != null) errSb.AppendLine(e.Data);
            };
        }

        /// <summary>
        /// Splits on the platform newline, drops empty lines and keeps the first maxLines; for
        /// example, lines "a", blank, "b", "c" with maxLines 2 give "a" and "b" joined by a
        /// newline.
        /// </summary>
        private static string Trim(string log, int maxLines)
        {
            if (maxLines <= 0)
                return log;

            var lines = log.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(Environment.NewLine, lines.Take(maxLines));
        }

        public static string ComputeSha256(string filePath)
        {
            using var sha = SHA256.Create();
            using var stream = File.OpenRead(filePath);

            // Convert.ToHexString yields the 32-byte digest as 64 uppercase hex characters.
            return Convert.ToHexString(sha.ComputeHash(stream));
        }

        public static string GetLogSummary(string log, int maxLines)
        {
            return Trim(log, maxLines);
        }

        public static bool ContainsIgnoreCase(string text, string sub)
        {
            // Ordinal, case-insensitive substring test; an empty sub gives true because IndexOf
            // returns 0 for it.
            return text.IndexOf(sub, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static async Task<(string out_, string err_)> ExecuteVenvPythonAsync(string venvPath,
            string workingDir, params string[] args)
        {
            // The interpreter is Scripts\python.exe on Windows and bin/python elsewhere, both
            // inside the venv folder.
            string executable = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                ? Path.Combine(venvPath, "Scripts", "python.exe")
                : Path.Combine(venvPath, "bin", "python");

            var psi = new ProcessStartInfo
            {
                FileName = executable,
                Arguments = String.Join(" ", args),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = workingDir,
            };

            // PYTHONPATH set to the working directory lets scripts there import modules that sit
            // beside them.
            psi.EnvironmentVariables["PYTHONPATH"] = workingDir;

            // The default maxLines of 5 applies, so at most five lines per stream come back.
            var result = await RunProcessAsync(psi);
            return (result.stdout, result.stderr);
        }

        /// <summary>
        /// Same launch as the venv variant, but with an explicit interpreter and no PYTHONPATH;
        /// output is discarded, and failures surface only as the exception from RunProcessAsync.
        /// </summary>
        public static async Task ExecutePythonAsync(string pythonPath, string workingDir, params string[] args)
        {
            var psi = new ProcessStartInfo
            {
                FileName = pythonPath,
                Arguments = String.Join(" ", args),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = workingDir,
            };

            await RunProcessAsync(psi);
        }

        public static async Task CreateVirtualEnvironmentAsync(string pythonPath, string venvPath, string workingDir)
        {
            // Quoting the venv path keeps it one argument after the space join.
            await ExecutePythonAsync(pythonPath, workingDir, "-m", "venv", $"\"{venvPath}\"");
        }

        public static async Task UpgradePipAsync(string venvPath, string workingDir)
        {
            await ExecuteVenvPythonAsync(venvPath, workingDir, "-m", "pip", "install", "--upgrade", "pip");
        }

        public static async Task InstallRequirementsAsync(string venvPath, string workingDir, string requirementsPath)
        {
            await ExecuteVenvPythonAsync(venvPath, workingDir, "-m", "pip", "install", "-r", $"\"{requirementsPath}\"");
        }

        public static async Task InstallUserRequirementsAsync(string venvPath, string workingDir,
            string requirementsText)
        {
            // Blank text means nothing to install.
            if (string.IsNullOrWhiteSpace(requirementsText))
            {
                return;
            }

            var userRequirementsPath = TempFileManager.GetTempFileName("Requirements", "txt");
            // The temp requirements file is deleted in finally whether pip succeeds or throws, and
            // a failed delete is swallowed so it cannot replace pip's exception.
            try
            {
                File.WriteAllText(userRequirementsPath, requirementsText);
                await ExecuteVenvPythonAsync(venvPath, workingDir, "-m", "pip", "install", "-r", $"\"{userRequirementsPath}\"");
            }
            finally
            {
                try { FilePath.DeleteFileIfExists(userRequirementsPath); }
                catch { /* ignore */ }
            }
        }

        /// <summary>
        /// Completes the source at most once: null or completed sources are skipped, and the
        /// InvalidOperationException from a completion that lands between the check and SetResult
        /// is swallowed.
        /// </summary>
        public static void TrySetResult(TaskCompletionSource completionSource)
        {
            try
            {
                if (completionSource?.Task.IsCompleted == false)
                    completionSource.SetResult();
            }
            catch (InvalidOperationException)
            {
            }
        }

        public static async Task CopyPythonFileToPackagesAsync(string scriptDir, string sitePackagesDir, string sourcePath,
            string newName = null, bool shouldOverWrite = true, params string[] destinationPaths)
        {
            try
            {
                // The source resolves under scriptDir and the target under sitePackagesDir plus
                // any destinationPaths, with the name defaulting to the source's file name; for
                // example, deployments_stub.py with newName __init__.py and destination
                // deployments lands at sitePackagesDir/deployments/__init__.py.
                var source = FilePath.Combine(scriptDir, sourcePath);
                var name = string.IsNullOrWhiteSpace(newName) ? Path.GetFileName(sourcePath) : newName;
                var combinedDestination = destinationPaths.Length > 0
                    ? FilePath.Combine(sitePackagesDir, Path.Combine(destinationPaths), name)
                    : FilePath.Combine(sitePackagesDir, name);

                // A missing source is a silent no-op, and any I/O error is swallowed below, so
                // callers get no signal either way.
                if (FilePath.FileExists(source))
                {
                    // With shouldOverWrite false, an existing destination is left untouched.
                    if (shouldOverWrite || !FilePath.FileExists(combinedDestination))
                    {
                        var sourceDir = FilePath.GetDirectoryName(combinedDestination, true);
                        // The parent folder is created first so nested package folders exist
                        // before the bytes are written.
                        if (!Directory.Exists(sourceDir))
                        {
                            Directory.CreateDirectory(sourceDir);
                        }
                        var content = await File.ReadAllBytesAsync(source);
                        await File.WriteAllBytesAsync(combinedDestination, content);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Copies standard Python dependency files to site-packages.
        /// Can be used for both environment initialization and dependency reset.
        /// </summary>
        public static async Task CopyStandardDependenciesAsync(string scriptDir, string sitePackagesDir, bool includeFunctionStub = true)
        {
            await CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, "dynamic.py");
            await CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, "aidatacontext_stub.py", "aidatacontext.py");
            await CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, "aiclientcontext.py");
            // Renaming a stub to __init__.py inside its own folder makes that folder importable as
            // a package.
            await CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, "deployments_stub.py", "__init__.py", true, "deployments");

            if (includeFunctionStub)
            {
                await CopyPythonFileToPackagesAsync(scriptDir, sitePackagesDir, "functions_stub.py", "__init__.py", true, "functions");
            }
        }

        // Executes python in a venv and returns (stdout, stderr)
        public static async Task<(string stdout, string stderr)> ExecuteVenvPythonWithAllOutputAsync(
            string venvPath, string workingDir, int maxLines = 5, params string[] args)
        {
            // Unlike ExecuteVenvPythonAsync, this returns (null, null) when the interpreter is
            // missing and two empty strings when the run throws, so callers can tell a missing
            // venv from a failed run without catching exceptions.
            var pythonPath = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                ? Path.Combine(venvPath, "Scripts", "python.exe")
                : Path.Combine(venvPath, "bin", "python");
            if (!FilePath.FileExists(pythonPath))
                return (null, null);

            var psi = new ProcessStartInfo
            {
                FileName = pythonPath,
                Arguments = string.Join(" ", args),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = workingDir,
            };
            psi.EnvironmentVariables["PYTHONPATH"] = workingDir;

            try
            {
                return await RunProcessAsync(psi, maxLines);
            }
            catch
            {
                return (string.Empty, string.Empty);
            }
        }

        public static async Task GenerateApiWrappersAsync(
            Func<string[], Task<(string, string)>> execVenvPythonCmdAsync,
            string newScriptDir,
            string wrapperDir,
            GenerateApiWrappersRequest request,
            ILogger logger = null)
        { 
            // Uninstall old wrappers if they exist
            await execVenvPythonCmdAsync(new[] { "-m", "pip", "uninstall", "-y", "cp_apis" });

            // Build wrapper generator command
            var wrapperScriptPath = Path.Combine(newScriptDir, "api_wrappers", "generate_api_wrappers.py");
            // The JSON holds the three swagger URLs and the output folder; backslashes become
            // forward slashes and every double quote is escaped as \" so the JSON survives as one
            // quoted argument, e.g. {"outdir":"C:/w"} is sent as {\"outdir\":\"C:/w\"}.
            var wrapGenParam = System.Text.Json.JsonSerializer.Serialize(new
            {
                deployment_url_2 = request.DeployedSwaggerUrl,
                functions_url1 = request.FunctionsSwaggerUrl,
                server_url0 = request.ServerSwaggerUrl,
                outdir = wrapperDir.Replace("\\", "/")
            }).Replace("\"", "\\\"");

            logger?.LogDebug("Generating Python API wrappers (output → {dir})", wrapperDir);
            await execVenvPythonCmdAsync(new[] { "\"" + wrapperScriptPath + "\"", "\"" + wrapGenParam + "\"" });
        }

        public static async Task InstallGeneratedPackageAsync(
            Func<string[], Task<(string, string)>> execVenvPythonCmdAsync,
            string packageDir)
        {
            // Installs the generated package from its folder; quoting keeps a path with spaces one
            // argument.
            await execVenvPythonCmdAsync(new[] { "-m", "pip", "install", "\"" + packageDir + "\"" });
        }
    }
    #endregion
}
