/*
 * Runs a Python extraction script as a separate process on SourceFile and records the outcome in
 * the static properties of AutoLayoutCreateErrors, which every instance shares. ConvertFile calls
 * RunAutoLayout, which calls RunAutoLayoutScript. That method builds the process through
 * GetProcessInfo; on the way, CreatePythonScript writes the chosen script to a new temp file and
 * stores its path in PythonScriptPath. PythonServerHelper then runs the process with the
 * cancellation token. Any exception becomes a Terminated response carrying the exception message,
 * and the temp script is deleted afterwards in every case. RunAutoLayout then reads the error
 * string and checks whether the output file was produced.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.AutoLayout
{
    public class AutoLayoutScriptRunHelper
    {
        /// <summary>
        /// Constructor to set all the values of local properties
        /// </summary>
        /// <param name="sourceFile"> File path for input </param>
        /// <param name="targetFile"> File path to return back the result</param>
        /// <param name="scriptType"> used to determine which script to execute </param>
        /// <param name="token"> cancellation token used to stop the running process</param>
        /// <param name="password"> used for Protected pdfs </param>
        public AutoLayoutScriptRunHelper(string sourceFile, string targetFile, PythonScriptType scriptType, CancellationTokenSource token,
            string password = null)
        {
            // PythonScriptPath is not set here; it stays unset until GetProcessInfo has run.
            SourceFile = sourceFile;
            TargetFile = targetFile;
            ScriptType = scriptType;
            Password = password;
            Token = token;
        }

        public string SourceFile { get; set; }

        public string TargetFile { get; set; }

        public PythonScriptType ScriptType{ get; set; }

        public string Password { get; set; }

        public CancellationTokenSource Token { get; set; }

        /// <summary>
        /// Written by CreatePythonScript and read by the finally block in RunAutoLayoutScript,
        /// which deletes the file.
        /// </summary>
        public string PythonScriptPath { get; set; }


        public void ConvertFile()
        {
            RunAutoLayout();
        }

        protected void RunAutoLayout()
        {
            // Both paths of RunAutoLayoutScript return a Response with Result set, so Result can
            // be read directly.
            var response = RunAutoLayoutScript();
            var responseMsg = response.Result.ErrorString;

            // Assigned on every run, even when empty, so it always reflects the latest run only.
            AutoLayoutCreateErrors.ServerResponse = responseMsg;


            // WarningMessage is only ever set here, never cleared, so a value from an earlier run
            // stays when this run reports no error.
            if (!string.IsNullOrEmpty(responseMsg))
            {
                AutoLayoutCreateErrors.WarningMessage =
                    string.Format(Strings.AutoLayoutWarningInfoMessage, ScriptType, SourceFile, responseMsg);
            }

            // The script writes to TargetFile combined with the temp directory, so that path is
            // checked.
            if (!File.Exists(Path.Combine(TempFileManager.TempDirectory, TargetFile)))
            {
                // A missing output file counts as a script failure even when the error string is
                // empty.
                AutoLayoutCreateErrors.PythonScriptErrorMessage =
                    string.Format(Strings.AutoLayoutPyhtonScriptErrorMessage, ScriptType, responseMsg);
            }
        }

        protected Response<RunPythonResponse> RunAutoLayoutScript()
        {
            try
            {
                var path = Path.Combine(TempFileManager.TempDirectory, TargetFile);
                var command = GetProcessInfo(path);
                var pythonResponse = PythonServerHelper.RunScriptProcess(command, path, Token);

                return new Response<RunPythonResponse> { Result = pythonResponse };
            }
            catch (Exception e)
            {
                var result = new RunPythonResponse
                {
                    outputFilePath = null,
                    executionType = ExecutionType.Terminated,
                    ErrorString = e.Message
                };

                return new Response<RunPythonResponse> { Result = result };
            }
            finally
            {
                // Runs on success and on failure, so the generated script file is removed either
                // way.
                if (FilePath.FileExists(PythonScriptPath))
                    FilePath.DeleteFile(PythonScriptPath);
            }
        }

        private ProcessStartInfo GetProcessInfo(string destinationFilePath)
        {
            // Every script type other than TableExtraction selects the entity-pair script.
            string scriptName = ScriptType == PythonScriptType.TableExtraction ? "PdfTableExtraction.py" : "PdfEntityPairExtraction.py";

            // A null password becomes an empty string, so the argument list keeps four entries in
            // a fixed position order.
            var password = Password ?? string.Empty;
            var executablePath = PythonServerHelper.GetPythonExePath();
            // Must run before the initializer below, because ArgumentList reads PythonScriptPath.
            CreatePythonScript(scriptName);
            var command = new ProcessStartInfo(executablePath)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                ArgumentList = { PythonScriptPath, SourceFile, destinationFilePath, password },
            };
            return command;
        }

        private void CreatePythonScript(string scriptName)
        {
            // Each call uses a new temp file name, so a previous script path is replaced.
            PythonScriptPath = TempFileManager.GetTempFileName("Temp", "Py");
              var writer = new PythonScriptWriter(PythonScriptPath);
              writer.Create(scriptName);
        }
    }
}
