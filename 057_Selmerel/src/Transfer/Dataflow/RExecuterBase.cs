/*
 * Runs an R script as a child process and turns its error output into exceptions. RunRScript calls
 * RunProcess, which starts RScriptExePath with the argument object's text and returns the
 * collected stderr text, then passes that text to ErrorHandler. ErrorHandler checks for known
 * phrases in a fixed order and throws on the first match. When nothing matches, it throws if a
 * file listed by the arguments is missing, and otherwise returns. Subclasses override ErrorHandler
 * to catch script-specific phrases before falling back to this one.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Diagnostics;


namespace Selmerel.Transfer.Dataflow
{
    public class RExecuterBase
    {
        /// <summary>
        /// Supplies the Name used in error messages; only the second constructor sets it.
        /// </summary>
        protected DataflowItemDataAnalytics AnalyticsModel;
        
        public string RScriptExePath;
        
        public string RScriptPath;

        public RExecuterBase()
        {
            // The default interpreter location is a fixed absolute path; callers can replace it
            // through the public field after construction.
            RScriptExePath = "C:\\Program Files\\Selmerel Software\\Softwares\\R 4.0.2\\bin\\RScript.exe";
        }

        /// <summary>
        /// Chains to the parameterless constructor so the default executable path is set before the
        /// model is stored.
        /// </summary>
        public RExecuterBase(DataflowItemDataAnalytics AnalyticsModel) : this()
        {
            this.AnalyticsModel = AnalyticsModel;
        }

        /// <summary>
        /// The process exit code is not consulted; success or failure is judged only from the
        /// stderr text and, in ErrorHandler, from the expected output files.
        /// </summary>
        public void RunRScript(RArgumentsBase args)
        {
            var error = RunProcess(args);
            ErrorHandler(error, args);
        }

        /// <summary>
        /// An empty string matches no phrase, so only the file check at the end can throw. Example:
        /// stderr with "Execution started" but no "Execution completed" is reported as a script
        /// error naming AnalyticsModel, and only the text after the first marker is kept as the
        /// inner exception.
        /// </summary>
        public virtual void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            if (errorStr.Contains("The system cannot find the file specified"))
            {
                throw new CPException(Messages.RScriptExeDirectoryIsNotSpecified.Text,
                    new RScriptException(errorStr));
            }

            // R's complaint about an empty file name is reported as an empty Save Model path for
            // this model.
            if (errorStr.Contains("'file' must be non-empty string"))
            {
                throw new CPException(AnalyticsModel.Name + ": Save Model " + Messages.PathCannotBeEmpty.Text, new RScriptException(errorStr));
            }

            if (errorStr.Contains("Package Installation Script is running."))
            {
                throw new CPException(errorStr);
            }

            if (errorStr.Contains("cannot open file"))
            {
                // Keeps the text after the first "cannot open file", and the next line cuts it
                // before "Permission denied". Example: "cannot open file 'out.csv': Permission
                // denied" puts " 'out.csv': " between the two localized messages.
                errorStr = errorStr.Split(new string[] { "cannot open file" }, StringSplitOptions.None)[1];
                throw new CPException(Messages.CannotOpenFile.Text + " " + errorStr.Split(new string[] { "Permission denied" }, StringSplitOptions.None)[0] + " " + Messages.PermissionDenied.Text);
            }

            if (errorStr.Contains("there is no package called"))
            {
                var packageName = ExtractPackageName(errorStr);
                throw new CPException(string.Format(Messages.MissingRScriptPackage.Text, packageName),
                    new RScriptException(errorStr));
            }

            if (errorStr.Contains("Execution started") && !errorStr.Contains("Execution completed"))
            {
                errorStr = errorStr.Split(new string[] { "Execution started" }, StringSplitOptions.None)[1];
                throw new CPException(string.Format(Messages.RScriptGeneratedError.Text, AnalyticsModel.Name),
                    new RScriptException(errorStr));
            }

            // Reached only when no phrase matched; a non-blank listed file that doesn't exist
            // means the script ended without writing that output.
            if (args.FilesToCheck == null)
                return;

            foreach (var file in args.FilesToCheck)
            {
                if (!string.IsNullOrWhiteSpace(file) && !FilePath.FileExists(file))
                {
                    throw new CPException(string.Format(Messages.RScriptGeneratedError.Text, AnalyticsModel.Name),
                        new RScriptException(errorStr));
                }
            }
        }

        private string ExtractPackageName(string errorStr)
        {
            // Returns the trimmed text between the end of the phrase and the last "Execution
            // halted". Example: "there is no package called ‘zoo’\nExecution halted" yields
            // "‘zoo’".
            var messageStartPosition = errorStr.IndexOf("there is no package called") + "there is no package called".Length;
            var p2 = errorStr.LastIndexOf("Execution halted");
            return errorStr.Substring(messageStartPosition, p2 - messageStartPosition).Trim();
        }

        public virtual string RunProcess(RArgumentsBase arguments)
        {
            string error;

            try
            {
                // While the package install flag is set, no process starts; the localized message
                // is returned in place of stderr and goes through ErrorHandler like any other
                // error text.
                if (JaldaLinContext.RPackagesInstallRunning)
                    return Messages.RScriptPackageInstallationRunning.Text;

                var startInfo = new ProcessStartInfo(RScriptExePath)
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    Arguments = arguments.ToString()
                };

                var p = new Process
                {
                    StartInfo = startInfo
                };

                p.Start();
                // Stderr is read in the background while stdout is read, so neither pipe buffer
                // can fill up and block the script.
                var errorTask = p.StandardError.ReadToEndAsync();
                // The standard output text is read only to drain the pipe; nothing uses the
                // result.
                var output = p.StandardOutput.ReadToEnd();
                error = errorTask.Result;
                // Waiting comes after both streams reach end of file, so the returned stderr text
                // is complete.
                p.WaitForExit();

                return error;
            }
            catch (Exception exception)
            {
                // A failure to start, such as a missing executable, is returned as the exception
                // message rather than thrown, so ErrorHandler can match it like stderr text.
                error = exception.Message;
                return error;
            }
        }

        /// <summary>
        /// Works like ExtractPackageName but for "Singularity Detected" and appends a period; it is
        /// protected so subclasses can use it in their error handling.
        /// </summary>
        protected string ExtractSingularityError(string errorStr)
        {
            var messageStartPosition = errorStr.IndexOf("Singularity Detected") + "Singularity Detected".Length;
            var i = errorStr.LastIndexOf("Execution halted");
            return errorStr.Substring(messageStartPosition, i - messageStartPosition).Trim() + ".";
        }
    }
}
