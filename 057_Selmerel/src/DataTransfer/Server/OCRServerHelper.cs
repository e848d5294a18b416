/*
 * Runs a Python Tesseract OCR script as a child process. The script is expected beside the entry
 * assembly, and the output file is placed in the temp directory. The command line is built with
 * every path quoted and with the Tesseract executable path found through the registry or the
 * install manager, and the process is then handed to PythonServerHelper.RunScriptProcess. Any
 * exception, including a missing Tesseract install, comes back as a Terminated response that
 * carries the message; it is not thrown.
 */
using System;
using System.Reflection;
using Selmerel.Core;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.Server
{
    public static class OCRServerHelper
    {
        /// <summary>
        /// Registry key names that GetTesseractExePath opens under HKLM.
        /// </summary>
        private const string CONSTR_SOFTWARE = "SOFTWARE";
        
        private const string CONSTR_TESSOCR = "Tesseract-OCR";
        
        public static Response<RunPythonResponse> RunOCRPytesseractScript(string sourcefile, string outputfile,
            int confidence, bool removeTables, int dpi)
        {
            try
            {

                // The Uri turns the directory of the entry assembly into a local path, which is
                // also the working directory of the script.
                string entryPath = new Uri(FilePath.GetDirectoryName(Assembly.GetEntryAssembly().Location, true)).LocalPath;

                string scriptDir = FilePath.Combine(entryPath, "TesseractOCR.py");
                string tempDir = TempFileManager.TempDirectory;

                // The same output path goes to the script as an argument and to RunScriptProcess.
                string outputFilesPath = Path.Combine(tempDir, outputfile);
                // UseShellExecute must be false for .NET to redirect standard output and standard
                // error.
                var processStartInfo = new ProcessStartInfo(PythonServerHelper.GetPythonExePath())
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = entryPath,
                    Arguments = GetArguments(scriptDir, sourcefile, outputFilesPath, confidence, removeTables, dpi)
                };

                // GetArguments runs before this call, so a failed Tesseract lookup throws inside
                // the try block and is caught below.
                var runScriptResponse =
                    PythonServerHelper.RunScriptProcess(processStartInfo, outputFilesPath, null);

                return new Response<RunPythonResponse> { Result = runScriptResponse };
            }
            catch (Exception ex)
            {
                var runScriptResponse = new RunPythonResponse
                {
                    outputFilePath = null,
                    executionType = ExecutionType.Terminated,
                    ErrorString = ex.Message
                };

                return new Response<RunPythonResponse> { Result = runScriptResponse };
            }
        }
        
        private static string GetArguments(string scriptDir, string sourcefile, string outputFilesPath, int confidence, bool removeTables, int dpi)
        {
            // The paths go through QuoteArgument; the number and boolean values are only wrapped
            // in quotes, so removeTables is sent as "True" or "False".
            return $"{QuoteArgument(scriptDir)} -TesseractPath {QuoteArgument(GetTesseractExePath())} -SourceFilePath {QuoteArgument(sourcefile)} -OutputFilePath {QuoteArgument(outputFilesPath)}" +
                $" -Confidence \"{confidence}\" -RemoveTables \"{removeTables}\" -DPI \"{dpi}\"";
        }

        private static string QuoteArgument(string value)
        {
            // Each quote is escaped and the backslashes before it are doubled: a"b becomes a\"b,
            // and a\"b becomes a\\\"b. A null value becomes an empty quoted argument.
            var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so that they don't escape the closing quote:
            // C:\dir\ becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
        
        /// <summary>
        /// Finds the Tesseract install through the HKLM SOFTWARE\Tesseract-OCR "path" value. A
        /// missing key throws a localized dependency error. Off Windows there is no registry: the install
        /// manager's path is used.
        /// </summary>
        private static string GetTesseractExePath()
        {
            if (!OperatingSystem.IsWindows())
                return AnalyticsInstallManager.InstalledPaths.Tesseract;

            RegistryKey software = Registry.LocalMachine.OpenSubKey(CONSTR_SOFTWARE);
            // A null here means the Tesseract-OCR key is missing, which the check below turns into
            // the localized error.
            RegistryKey pyLocationInReg = software.OpenSubKey(CONSTR_TESSOCR);

            if (pyLocationInReg == null)
            {
                throw new Exception(string.Format(Localizable.Messages.ErrorRunninigOCRDependency_P0.Text,CONSTR_TESSOCR));
            }

            string pyLocationInRegValue = pyLocationInReg.GetValue("path").ToString();

            // The registry "path" value is taken as the install folder, and the executable name is
            // appended to it.
            return FilePath.Combine(pyLocationInRegValue, "tesseract.exe");
        }
    }
}
