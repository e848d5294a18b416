/*
 * Runs R scripts through the RScript executable in two ways. Package installation runs in the
 * background. RunPackageInstallRScript checks the R version, starts the process with a temp file
 * path, and tracks it by script name in four static dictionaries. GetRScriptProgress polls those
 * entries: it reports the temp file's contents while the script runs, and Completed or Terminated
 * once it has exited. RunGetRModelHeaderRScript instead runs a header-extraction script on one
 * given file synchronously and returns its full output in one response.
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

public static class RScriptServerHelper
{
    /// <summary>
    /// Keyed by script name. Starting a name that already has an entry makes Dictionary.Add throw,
    /// which is reported as Terminated.
    /// </summary>
    public static Dictionary<string, Process> RunningRScriptDetails = new Dictionary<string, Process>();
    /// <summary>
    /// Stdout per process, concatenated line by line with no separator by
    /// Process_OutputDataReceived.
    /// </summary>
    public static Dictionary<Process, string> RunningRScriptOutput = new Dictionary<Process, string>();
    /// <summary>
    /// Stderr per process, built the same way by Process_ErrorDataReceived.
    /// </summary>
    public static Dictionary<Process, string> RunningRScriptError = new Dictionary<Process, string>();
    /// <summary>
    /// Progress file path per script name. It is passed to the script as its last argument.
    /// </summary>
    public static Dictionary<string, string> RunningRScriptTempFile = new Dictionary<string, string>();
    
    public static Response<RunRResponse> GetRScriptProgress(string RScript)
    {
        Process process = DictionaryExtensionMethods.GetValueOrDefaultDictionary<string, Process>(RunningRScriptDetails, RScript);
        // A name with no entry reports Completed, whether it never started or its result was
        // already collected.
        if (process == null)
        {
            return new Response<RunRResponse>() { Result = new RunRResponse() { executionType = ExecutionType.Completed } };
        }
        // First poll after exit removes the name entries, so the outcome is returned once and
        // later polls hit the branch above.
        if (process.HasExited == true)
        {
            RunningRScriptDetails.Remove(RScript);
            RunningRScriptTempFile.Remove(RScript);
            string errorString = DictionaryExtensionMethods.GetValueOrDefaultDictionary<Process, string>(RunningRScriptError, process);
            string outputString = DictionaryExtensionMethods.GetValueOrDefaultDictionary<Process, string>(RunningRScriptOutput, process);
            string finalErrorString = errorString;
            ExecutionType executionType = ExecutionType.Terminated;
            // The stdout marker decides the outcome: present means Completed with a localized
            // message, absent means Terminated with the collected stderr.
            if (outputString.Contains("Successfully installed packages."))
            {
                finalErrorString = Messages.RScriptPackageInstallation.Text;
                executionType = ExecutionType.Completed;
            }
            // "100" marks full progress whatever the outcome.
            RunRResponse runRResponse = new RunRResponse() { executionType = executionType, OutputString = "100", ErrorString = finalErrorString };
            // Clears the global flag set when this script was started.
            if (RScript.Equals("Packages.R"))
            {
                JaldaLinContext.RPackagesInstallRunning = false;
            }
            return new Response<RunRResponse>() { Result = runRResponse };
        }
        // Running: progress is the file text without CRLF, e.g. "70\r\n" becomes "70". It stays
        // "0" if the file is missing or unreadable.
        string tempFilePath = DictionaryExtensionMethods.GetValueOrDefaultDictionary<string, string>(RunningRScriptTempFile, RScript);
        string tempPercentValue = "0";
        try
        {
            if (tempFilePath.FileExists())
            {
                tempPercentValue = tempFilePath.ReadAllText().Replace("\r\n", "");
            }
        }
        catch { }
        RunRResponse runRResponseFinal = new RunRResponse() { executionType = ExecutionType.InProgress, OutputString = tempPercentValue };
        return new Response<RunRResponse>() { Result = runRResponseFinal };
    }
    
    public static Response<RunRResponse> RunPackageInstallRScript(string RScript)
    {
        try
        {
            // The executable path is the directory plus the name. Only Windows gets a backslash,
            // so on Linux the directory value must end with a separator.
            string rExeLocation = JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory?.ToString() + (JaldaLinContext.IsLinux ? "RScript" : @"\RScript.exe");
            // The version check runs R synchronously before the progress file or process is
            // created.
            if (!IsValidRVersion(rExeLocation))
            {
                throw new CPException(Messages.RScriptInvalidVersion.Text);
            }
            string tempFilePath = TempFileManager.GetTempFileName("InsP");
            RArgumentsBase RArguments = new RArgumentsBase() { RScriptResourceName = RScript };

            RArguments.CreateArguments(null);
            ProcessStartInfo process = new ProcessStartInfo(rExeLocation);
            process.RedirectStandardInput = true;
            process.RedirectStandardOutput = true;
            process.RedirectStandardError = true;
            process.UseShellExecute = false;
            process.CreateNoWindow = true;
            // Unlike the header script, the progress file path follows the arguments directly,
            // with no flag before it.
            process.Arguments = $"{RArguments} {tempFilePath}";
            Process myproc = new Process();
            myproc.StartInfo = process;
            myproc.EnableRaisingEvents = true;
            // Fires only because EnableRaisingEvents is set, and deletes the argument object's
            // temp file.
            myproc.Exited += (_, _) => { RArguments.DeleteTempFile(); };
            myproc.Start();
            myproc.OutputDataReceived += Process_OutputDataReceived;
            RunningRScriptError.Add(myproc, "");
            myproc.BeginOutputReadLine();
            myproc.ErrorDataReceived += Process_ErrorDataReceived;
            RunningRScriptOutput.Add(myproc, "");
            myproc.BeginErrorReadLine();
            // From here GetRScriptProgress can find the process under its script name.
            RunningRScriptDetails.Add(RScript, myproc);
            RunningRScriptTempFile.Add(RScript, tempFilePath);
            RunRResponse runRResponse = new RunRResponse() { executionType = ExecutionType.InProgress };
            if (RScript.Equals("Packages.R"))
            {
                JaldaLinContext.RPackagesInstallRunning = true;
            }
            return new Response<RunRResponse>() { Result = runRResponse };
        }
        catch (Exception ex)
        {
            // Version rejections, duplicate names and start failures all return Terminated with
            // the exception message.
            RunRResponse runRResponse = new RunRResponse(){ executionType = ExecutionType.Terminated, ErrorString = ex.Message };
            return new Response<RunRResponse>(){ Result = runRResponse };
        }
    }

    /// <summary>
    /// Runs R with -e version, extracts "R version X.Y.Z" from stdout and compares it with one
    /// exact version. A null path or output with no match throws.
    /// </summary>
    private static bool IsValidRVersion(string filePath)
    {
        if (filePath == null)
        {
            throw new CPException(Messages.FilePathNotProvided.Text);
        }

        string processOutput = RunProcess();
        string rVersion = GetRVersion();
        if (string.IsNullOrEmpty(rVersion))
        {
            throw new CPException(Messages.FilePathIsInvalid.Text);
        }

        // Only exactly "R version 4.0.2" passes. Any other version, older or newer, returns false,
        // and the caller throws RScriptInvalidVersion.
        if (rVersion == "R version 4.0.2")
        {
            return true;
        } 
        return false;

        string GetRVersion()
        {
            // The literal {1} quantifies the preceding space, so the match is "R version", one
            // space, and three dot-separated digit runs, case-insensitive.
            string pattern = $"R version {"{1}"}\\d*\\.\\d*\\.\\d*";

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
            process.Arguments = $" -e version";
            Process myproc = new Process() { StartInfo = process };
            myproc.Start();
            myproc.WaitForExit();
            // Only stdout is read, after the process exits.
            return myproc.StandardOutput.ReadToEnd();
        }

    }
    
    /// <summary>
    /// No version check and no entries in the static dictionaries. The caller waits for the script
    /// to finish and gets its whole stdout and stderr.
    /// </summary>
    public static Response<RunRResponse> RunGetRModelHeaderRScript(string RDSPath)
    {
        try
        {
            string rExeLocation = JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory?.ToString() + (JaldaLinContext.IsLinux ? "RScript" : @"\RScript.exe");
            RArgumentsBase RArguments = new RArgumentsBase() { RScriptResourceName = "ExtractModelHeaders.R" };

            RArguments.CreateArguments(null);
            ProcessStartInfo process = new ProcessStartInfo(rExeLocation);
            process.RedirectStandardInput = true;
            process.RedirectStandardOutput = true;
            process.RedirectStandardError = true;
            process.UseShellExecute = false;
            process.CreateNoWindow = true;
            // Double quotes are stripped from the path before it is wrapped in quotes, so the path
            // stays one argument. A null path becomes an empty quoted argument.
            process.Arguments = $@"{RArguments} ""{RDSPath?.Replace("\"", "")}""";
            Process myproc = new Process();
            myproc.StartInfo = process;
            myproc.Start();
            // Both pipes are read while the script runs, so neither buffer can fill up and block it.
            var outputTask = myproc.StandardOutput.ReadToEndAsync();
            var errorTask = myproc.StandardError.ReadToEndAsync();
            myproc.WaitForExit();
            // Deleted directly because no Exited handler is attached here.
            RArguments.DeleteTempFile();
            // Reports InProgress although the process has already exited. Output and error are the
            // results of the completed read tasks.
            RunRResponse runRResponse = new RunRResponse() { executionType = ExecutionType.InProgress, OutputString = outputTask.Result, ErrorString = errorTask.Result };
            return new Response<RunRResponse>() { Result = runRResponse };
        }
        catch (Exception ex)
        {
            // Failure here is reported as Completed with the message, not Terminated as in
            // RunPackageInstallRScript.
            RunRResponse runRResponse = new RunRResponse(){ executionType = ExecutionType.Completed, ErrorString = ex.Message };
            return new Response<RunRResponse>(){ Result = runRResponse };
        }
    }
    
    private static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
        // Appends one stderr line with no separator. The null Data at stream end adds nothing.
        RunningRScriptError[sender as Process] += e.Data;
    }

    private static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        // Appends one stdout line, where GetRScriptProgress looks for the completion marker.
        RunningRScriptOutput[sender as Process] += e.Data;
    }
}
