/*
 * Runs Python scripts as child processes and wraps their results in a RunPythonResponse.
 * AutoLayoutServerHelper picks a script by PythonScriptType, places the output file under the temp
 * directory and runs the script through PythonServerHelper.RunScriptProcess, then deletes the
 * source file. RunScriptProcess captures stdout and stderr and supports optional cancellation by
 * killing the process. Both methods return an exception as a response carrying its message instead
 * of throwing it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public static class AutoLayoutServerHelper
    {
        public static Response<RunPythonResponse> RunAutoLayoutScript(string sourceFile, string outputFile,PythonScriptType scriptType)
        {
            try
            {
                var destinationPath = Path.Combine(TempFileManager.TempDirectory, outputFile);
                ProcessStartInfo processInfo = GetProcessInfo(sourceFile, destinationPath,scriptType);

                RunPythonResponse pythonResponse = PythonServerHelper.RunScriptProcess(processInfo, destinationPath, null);
                // The source file is deleted only after the script returns; if an earlier step
                // throws, the catch returns without deleting it.
                FilePath.DeleteFile(sourceFile);


                return new Response<RunPythonResponse> { Result = pythonResponse };
            }

            catch (Exception exception)
            {
                RunPythonResponse response = new()
                {
                    outputFilePath = null,
                    executionType = ExecutionType.Terminated,
                    ErrorString = exception.Message
                };
                return new Response<RunPythonResponse> { Result = response };
            }
        }
        private static ProcessStartInfo GetProcessInfo(string sourceFile, string destinationFilePath,PythonScriptType scriptType)
        {
            var scriptName = "";
            // Types other than these two leave the script name empty.
            if (scriptType == PythonScriptType.TableExtraction)
            {
                scriptName = "PdfTableExtraction.py";
            }
            else if (scriptType == PythonScriptType.NameEntity)
            {
                scriptName = "PdfEntityPairExtraction.py";
            }
            var pythonFilePath = PythonServerHelper.GetPythonExePath();
            
            // Scripts are looked up in the entry assembly's directory.
            var scriptPath = FilePath.Combine(FilePath.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location,true), scriptName);
            
            // ArgumentList passes the script, source and destination as separate arguments, so
            // paths containing spaces need no manual quoting. Redirecting both streams lets
            // RunScriptProcess read what the script prints.
            return new ProcessStartInfo
            {
                FileName = pythonFilePath,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                ArgumentList = { scriptPath, sourceFile, destinationFilePath }
            };
        }
    }

    public static class PythonServerHelper
    {
        /// <summary>
        /// PYTHON_PATH takes precedence when set. The value is read once, when the class is first
        /// used, so later changes to the variable are not seen.
        /// </summary>
        private static readonly string PythonFilePath = Environment.GetEnvironmentVariable("PYTHON_PATH") ??
                                                        (JaldaLinContext.IsLinux ? "/usr/bin/python3" :
                                                         JaldaLinContext.IsMac ? "/usr/bin/python3" :
                                                         "C:\\Program Files\\Selmerel Software\\Softwares\\Python311\\python.exe");
        public static string  GetPythonExePath()
        {
            return PythonFilePath;
        }
        public static RunPythonResponse RunScriptProcess(ProcessStartInfo startInfo,string outputFilePath,CancellationTokenSource token)
        {
            try
            {
                // A token that is already cancelled throws here before any process starts, and the
                // catch turns that into a Terminated response.
                token?.Token.ThrowIfCancellationRequested();


                var process = new Process
                {
                    StartInfo = startInfo
                };
                process.Start();

                // Cancelling after start kills the process, which closes its pipes and so ends
                // both reads.
                var tokenRegistration = token?.Token.Register(process.Kill);

                // Stderr is drained asynchronously while stdout is read to its end. Reading both
                // synchronously could deadlock once the child fills the pipe that is not being
                // read.
                var errorReader = process.StandardError.ReadToEndAsync();

                //"output" is standard output essentially a success message
                var successMessage = process.StandardOutput.ReadToEnd();

                var errorMessages = errorReader.Result;

                // Terminated is set here just as in the catch block, so OutputString and
                // ErrorString carry the outcome.
                RunPythonResponse response = new()
                {
                    outputFilePath = outputFilePath,
                    executionType = ExecutionType.Terminated,
                    OutputString = successMessage,
                    ErrorString = errorMessages
                };

                // Both streams have already reached their end; waiting makes sure the process has
                // exited before the cancellation registration is removed.
                process.WaitForExit();

                tokenRegistration?.Unregister();
                
                return response;
            }
            catch (Exception exception)
            {
                RunPythonResponse response = new()
                {
                    outputFilePath = null,
                    executionType = ExecutionType.Terminated,
                    ErrorString = exception.Message
                };
                return response;
            }
        }
    }
}
