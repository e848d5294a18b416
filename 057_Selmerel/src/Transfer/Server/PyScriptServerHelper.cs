/*
 * Runs Python package-install scripts as background processes and lets callers poll each one by
 * script name. RunPackageInstallPyScript checks the interpreter version, starts the process with a
 * temp file path, and records the process, its collected stdout and stderr text and that temp path
 * in four static dictionaries. GetPyScriptProgress reads those entries. While the process runs, it
 * returns the temp file's contents as progress. After the process exits, it removes the name
 * entries and reports Completed or Terminated from the captured output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server;

public static class PyScriptServerHelper
{
    /// <summary>
    /// Keyed by script name. Starting a name that already has an entry makes Dictionary.Add throw,
    /// and the catch in RunPackageInstallPyScript turns that into a Terminated response.
    /// </summary>
    public static Dictionary<string, Process> RunningPyScriptDetails = new Dictionary<string, Process>();
    /// <summary>
    /// Stdout text per process, built by Process_OutputDataReceived concatenating lines with no
    /// separator.
    /// </summary>
    public static Dictionary<Process, string> RunningPyScriptOutput = new Dictionary<Process, string>();
    /// <summary>
    /// Stderr text per process, built the same way by Process_ErrorDataReceived.
    /// </summary>
    public static Dictionary<Process, string> RunningPyScriptError = new Dictionary<Process, string>();
    /// <summary>
    /// Temp file path per script name. The same path is passed to the script as -FilePath, and the
    /// file is read back as progress.
    /// </summary>
    public static Dictionary<string, string> RunningPyScriptTempFile = new Dictionary<string, string>();
    
    public static Response<RunPyResponse> GetPyScriptProgress(string PyScript)
    {
        Process process = DictionaryExtensionMethods.GetValueOrDefaultDictionary<string, Process>(RunningPyScriptDetails, PyScript);
        // A name with no entry reports Completed. This covers scripts never started and scripts
        // whose finished result an earlier poll already collected.
        if (process == null)
        {
            return new Response<RunPyResponse>() { Result = new RunPyResponse() { executionType = ExecutionType.Completed } };
        }
        // First poll after exit: removing the name entries makes the finished state reported once,
        // and later polls reach the no-entry branch above.
        if (process.HasExited == true)
        {
            RunningPyScriptDetails.Remove(PyScript);
            RunningPyScriptTempFile.Remove(PyScript);
            string errorString = DictionaryExtensionMethods.GetValueOrDefaultDictionary<Process, string>(RunningPyScriptError, process);
            string outputString = DictionaryExtensionMethods.GetValueOrDefaultDictionary<Process, string>(RunningPyScriptOutput, process);
            string finalErrorString = errorString;
            ExecutionType executionType = ExecutionType.Terminated;
            // Completed only when stdout contains this marker, and the error string is then
            // replaced by a localized message. Any other exit is Terminated with the collected
            // stderr.
            if (outputString.Contains("Successfully installed packages."))
            {
                finalErrorString = Messages.PyScriptPackageInstallation.Text;
                executionType = ExecutionType.Completed;
            }
            // OutputString "100" reports full progress for both outcomes.
            RunPyResponse runPyResponse = new RunPyResponse() { executionType = executionType, OutputString = "100", ErrorString = finalErrorString };
            // Clears the global flag that the start method sets for this script.
            if (PyScript.Equals("Packages.py"))
            {
                JaldaLinContext.PyPackagesInstallRunning = false;
            }
            return new Response<RunPyResponse>() { Result = runPyResponse };
        }
        // Still running: progress is the temp file's text with CRLF removed, e.g. a file holding
        // "45\r\n" gives "45".
        string tempFilePath = DictionaryExtensionMethods.GetValueOrDefaultDictionary<string, string>(RunningPyScriptTempFile, PyScript);
        string tempPercentValue = "0";
        try
        {
            if (tempFilePath.FileExists())
            {
                tempPercentValue = tempFilePath.ReadAllText().Replace("\r\n", "");
            }
        }
        catch { }
        // If the file is absent or reading it throws, progress stays "0".
        RunPyResponse runPyResponseFinal = new RunPyResponse() { executionType = ExecutionType.InProgress, OutputString = tempPercentValue };
        return new Response<RunPyResponse>() { Result = runPyResponseFinal };
    }
    
    public static Response<RunPyResponse> RunPackageInstallPyScript(string PyScript)
    {
        try
        {
            // The configured directory plus the executable name. A backslash is added only on
            // Windows, so on Linux the directory value itself must end with a separator.
            string pyExeLocation = JaldaLinContext.ServerConnectPropertiesGeneral.PyExeDirectory?.ToString() + (JaldaLinContext.IsLinux ? "Python" : @"\Python.exe");
            if (!IsValidPyVersion(pyExeLocation))
            {
                throw new CPException(Messages.PyScriptInvalidVersion.Text);
            }
            // The script writes its progress into this file, which GetPyScriptProgress reads.
            string tempFilePath = TempFileManager.GetTempFileName("InsP");
            PyArgumentsBase PyArguments = new PyArgumentsBase() { PyScriptResourceName = PyScript };
            PyArguments.CreateArguments(null);
            ProcessStartInfo process = new ProcessStartInfo(pyExeLocation);
            process.RedirectStandardInput = true;
            process.RedirectStandardOutput = true;
            process.RedirectStandardError = true;
            process.UseShellExecute = false;
            process.CreateNoWindow = true;
            // The argument object's string form, followed by -FilePath and the progress file path.
            process.Arguments = $"{PyArguments} -FilePath {tempFilePath}";
            Process myproc = new Process();
            myproc.StartInfo = process;
            myproc.EnableRaisingEvents = true;
            // Exited fires only because EnableRaisingEvents is set. The handler deletes the
            // argument object's temp file, not the progress file.
            myproc.Exited += (_, _) => { PyArguments.DeleteTempFile(); };
            myproc.Start();
            myproc.OutputDataReceived += Process_OutputDataReceived;
            RunningPyScriptError.Add(myproc, "");
            myproc.BeginOutputReadLine();
            myproc.ErrorDataReceived += Process_ErrorDataReceived;
            RunningPyScriptOutput.Add(myproc, "");
            myproc.BeginErrorReadLine();
            // The process becomes visible to GetPyScriptProgress only here, after it has started.
            RunningPyScriptDetails.Add(PyScript, myproc);
            RunningPyScriptTempFile.Add(PyScript, tempFilePath);
            RunPyResponse runPyResponse = new RunPyResponse() { executionType = ExecutionType.InProgress };
            if (PyScript.Equals("Packages.py"))
            {
                JaldaLinContext.PyPackagesInstallRunning = true;
            }
            return new Response<RunPyResponse>() { Result = runPyResponse };
        }
        catch (Exception ex)
        {
            // Any failure, including a rejected version or a duplicate name, comes back as
            // Terminated with the exception message instead of being thrown.
            RunPyResponse runPyResponse = new RunPyResponse(){ executionType = ExecutionType.Terminated, ErrorString = ex.Message };
            return new Response<RunPyResponse>(){ Result = runPyResponse };
        }
    }

    /// <summary>
    /// Runs the interpreter with --version, takes "Python X.Y.Z" from stdout and accepts 3.9.5 or
    /// later. A null path or output with no match throws rather than returning false.
    /// </summary>
    private static bool IsValidPyVersion(string filePath)
    {
        if (filePath == null)
        {
            throw new CPException(Messages.FilePathNotProvided.Text);
        }
        
        string processOutput = RunProcess();
        string pyVersion = GetPyVersion();
        if (string.IsNullOrEmpty(pyVersion))
        {
            throw new CPException(Messages.FilePathIsInvalid.Text);
        }

        return IsVersionCompatible(pyVersion);

        string GetPyVersion()
        {
            // The interpolation inserts a literal {1}, which quantifies the space before it. The
            // pattern is therefore "Python", one space, and three dot-separated digit runs,
            // matched case-insensitively.
            string pattern = $"Python {"{1}"}\\d*\\.\\d*\\.\\d*";

            System.Text.RegularExpressions.Match match = Regex.Match(processOutput, pattern, RegexOptions.IgnoreCase);
            
            return match.Success ? match.Value : string.Empty;
        }
        
        string RunProcess()
        {
            ProcessStartInfo process = new ProcessStartInfo(filePath);
            process.RedirectStandardInput = true;
            process.RedirectStandardOutput = true;
            process.RedirectStandardError = true;
            process.UseShellExecute = false;
            process.CreateNoWindow = true;
            process.Arguments = $" --version";
            Process myproc = new Process() { StartInfo = process };
            myproc.Start();
            myproc.WaitForExit();
            // Only stdout is read, and only after exit, so the version must be printed there.
            return myproc.StandardOutput.ReadToEnd();
        }

        bool IsVersionCompatible(string version)
        {
            // Example: "Python 3.10.2" gives major 3 and minor 10 > 9, so true. "Python 3.9.4"
            // fails the patch >= 5 test, so false. "Python 4.0.0" is true on the first check.
            string[] parts = version.Split(' ');
            string[] numberParts = parts[1].Split('.');

            if (int.Parse(numberParts[0]) > 3)
            {
                return true;
            }
            
            if (int.Parse(numberParts[0]) == 3)
            {
                if (int.Parse(numberParts[1]) > 9)
                {
                    return true;
                }

                if (int.Parse(numberParts[1]) == 9 && int.Parse(numberParts[2]) >= 5)
                {
                    return true;
                }
            }

            return false;
        }
    }

    private static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
        // Appends one stderr line to this process's entry. The null Data sent at stream end adds
        // nothing.
        RunningPyScriptError[sender as Process] += e.Data;
    }

    private static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        // Appends one stdout line. The completion marker is searched for in this accumulated text.
        RunningPyScriptOutput[sender as Process] += e.Data;
    }
}
