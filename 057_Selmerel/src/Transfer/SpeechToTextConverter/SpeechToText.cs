/*
 * Transcribes an audio or video file into a text or subtitle file by running a generated Python
 * script. ConvertFile first validates the source path, the destination path and extension, and the
 * optional model name, throwing TransferException before any temporary file exists. It then writes
 * the script to a temporary file, starts the Python executable with the script, source,
 * destination and optional model as arguments, and turns a non-empty error string from the run
 * into a TransferException. PythonScriptPath is shared state: it is set while the process
 * arguments are built and deleted in a finally block after the run. SpeechToTextFunction exposes
 * two rule functions that wrap any failure in CPFunctionException.
 */
using System;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Functions;
using Selmerel.Localization;
using Selmerel.MultitenantLandlordService;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.SpeechToTextConverter
{
    public class SpeechToTextConverter
    {
        /// <summary>
        /// A null modelName means no --model argument is passed, leaving the choice of model to the
        /// script.
        /// </summary>
        public SpeechToTextConverter(string sourceFile, string targetFile, string modelName = null)
        {
            SourceFile = sourceFile;
            TargetFile = targetFile;
            ModelName = modelName;
        }
        public string SourceFile { get; set; }

        public string TargetFile { get; set; }

        public string ModelName { get; set; }

        /// <summary>
        /// Set by CreatePythonScript on each run, which replaces any value assigned earlier.
        /// </summary>
        public string PythonScriptPath { get; set; }

        public void ConvertFile(IFileContext context)
        {
            // Validation runs before script creation, so bad input fails without writing or
            // deleting any temporary file.
            ValidateSourceFile(context);
            ValidateDestinationPath();
            ValidateModel();
            RunSpeechToTextConverter();
        }

        private void ValidateSourceFile(IFileContext context)
        {
            if (string.IsNullOrEmpty(SourceFile))
            {
                throw new TransferException(Localizable.Messages.SourceFilePathIsNotSpecified.Text, null);
            }

            // Syntax is checked first; existence is checked through the supplied file context
            // rather than directly on disk.
            if (!Common.IsFilePathValid(SourceFile) || !FilePath.IsFileExists(SourceFile, context))
            {
                throw new TransferException(string.Format(Localizable.Messages.InvalidPathOrFileDoesNotExistP0.Text, SourceFile), null);
            }
        }

        private void ValidateDestinationPath()
        {
            if (string.IsNullOrEmpty(TargetFile))
            {
                throw new TransferException(Localizable.Messages.DestinationFilePathIsNotSpecified.Text, null);
            }

            if (!Common.IsFilePathValid(TargetFile))
            {
                throw new TransferException(string.Format(Localizable.Messages.DestinationFilePathP0IsInvalid.Text, TargetFile), null);
            }

            // The extension is compared case-insensitively, so "OUT.SRT" passes, while a name with
            // no extension, or one like "a.mp3", is rejected.
            var acceptedFormats = new[]
            {
                "txt",
                "srt",
                "vtt"
            };

            var extension = FilePath.GetExtensionWithoutDot(TargetFile);

            if (string.IsNullOrEmpty(extension) || !acceptedFormats.Contains(extension, StringComparer.OrdinalIgnoreCase))
            {
                throw new TransferException(Localizable.Messages.DestinationFileTypeIsNotSupported.Text, null);
            }
        }

        private void ValidateModel()
        {
            var models = new[]
            {
                "tiny.en",
                "base.en",
                "small.en"
            };

            // Null or empty skips the check. Otherwise the default comparer is case-sensitive, so
            // "Base.en" is rejected although "base.en" is accepted.
            if (!string.IsNullOrEmpty(ModelName) && !models.Contains(ModelName))
            {
                throw new TransferException(Localizable.Messages.SpecifiedModelIsNotSupported.Text, null);
            }
        }

        private void RunSpeechToTextConverter()
        {
            // Failures, including exceptions caught in RunSpeechToTextConverterScript, arrive as
            // ErrorString rather than as thrown exceptions, and are rethrown here.
            var response = RunSpeechToTextConverterScript();
            var response_errorstring = response.Result.ErrorString;
            if (!string.IsNullOrEmpty(response_errorstring))
            {
                throw new TransferException(response_errorstring);
            }
        }

        private Response<RunPythonResponse> RunSpeechToTextConverterScript()
        {
            try
            {
                // Path.Combine returns TargetFile unchanged when it is rooted, so "C:\out\a.srt"
                // stays as given, while a relative "a.srt" lands under the temporary directory.
                var outputFilePath = Path.Combine(TempFileManager.TempDirectory, TargetFile);
                var processInfo = GetProcessInfo(outputFilePath);
                var result = PythonServerHelper.RunScriptProcess(processInfo, outputFilePath, null);

                return new Response<RunPythonResponse>
                {
                    Result = result
                };
            }
            catch (Exception e)
            {
                // Any exception from building or running the process becomes a Terminated response
                // carrying the message, so the caller sees a single error path.
                var response = new RunPythonResponse
                {
                    outputFilePath = null,
                    executionType = ExecutionType.Terminated,
                    ErrorString = e.Message
                };

                return new Response<RunPythonResponse>
                {
                    Result = response
                };
            }
            finally
            {
                // Runs after every attempt, successful or not, so the generated script does not
                // remain in the temporary directory.
                if (FilePath.FileExists(PythonScriptPath))
                    FilePath.DeleteFile(PythonScriptPath);
            }
        }

        private System.Diagnostics.ProcessStartInfo GetProcessInfo(string destinationFilePath)
        {
            var scriptName = "SpeechToTextConverter.py";
            var executable = PythonServerHelper.GetPythonExePath();

            CreatePythonScript(scriptName);

            // UseShellExecute must be false for output and error redirection to work, and
            // CreateNoWindow keeps the Python console hidden.
            var processInfo = new System.Diagnostics.ProcessStartInfo(executable)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            // ArgumentList passes each value as a separate argument, so paths containing spaces
            // arrive intact. The order is script, source, destination, then the optional "--model
            // name" pair.
            processInfo.ArgumentList.Add(PythonScriptPath);
            processInfo.ArgumentList.Add(SourceFile);
            processInfo.ArgumentList.Add(destinationFilePath);

            if (!string.IsNullOrEmpty(ModelName))
            {
                processInfo.ArgumentList.Add("--model");
                processInfo.ArgumentList.Add(ModelName);
            }

            return processInfo;
        }

        private void CreatePythonScript(string scriptName)
        {
            // A fresh temporary name is taken on each call, and the finally block in
            // RunSpeechToTextConverterScript deletes it.
            PythonScriptPath = TempFileManager.GetTempFileName("Temp", "Py");
            var scriptWriter = new PythonScriptWriter(PythonScriptPath);
            scriptWriter.Create(scriptName);
        }
    }

    [RuleFunctionClass]
    public class SpeechToTextFunction
    {
        /// <summary>
        /// Built once when the type initializes, from UserInfo.CurrentUser at that moment, and
        /// shared by every call of both functions.
        /// </summary>
        static readonly SimpleFileContext SimpleFileContext = new SimpleFileContext(UserInfo.CurrentUser);

        [Function("Transcribe audio to desired output format. Creates a new output file and overwrites a new file if it already exists. The default model is set to base.en.", DebugOrQaOnly = true)]
        [Category("Conversion")]
        [Parameter("sourcePath", "Full path of the file (All FFmpeg supported formats: mp3, mp4, wav, flac, e.t.c.)")]
        [Parameter("destinationPath", "Full path of output file with one of the following extensions. (txt or srt, vtt subtitle file formats for video content")]
        public static void ConvertSpeechToText(string sourcePath, string destinationPath)
        {
            // Validation and conversion errors alike are rethrown as CPFunctionException, keeping
            // the original as the inner exception.
            try
            {
                var converter = new SpeechToTextConverter(sourcePath, destinationPath);

                converter.ConvertFile(SimpleFileContext);
            }
            catch (Exception ex)
            {
                throw new CPFunctionException(ex.Message, ex);
            }
        }

        [Function("Transcribe audio to desired output format. Creates a new output file and overwrites a new file if it already exists. Available models include tiny.en, base.en and small.en.", DebugOrQaOnly = true)]
        [Category("Conversion")]
        [Parameter("sourcePath", "Full path of the file (All FFmpeg supported formats: mp3, mp4, wav, flac, e.t.c.)")]
        [Parameter("destinationPath", "Full path of output file with one of the following extensions. (txt or srt, vtt subtitle file formats for video content")]
        [Parameter("modelName", "Model to use for transcription (tiny.en, base.en, small.en)")]
        public static void ConvertSpeechToText(string sourcePath,string destinationPath, string modelName)
        {
            // Unlike the converter, which treats an empty model as no model, this overload rejects
            // it, so it always passes --model. The check sits outside the try, so this exception
            // is not wrapped again.
            if (string.IsNullOrEmpty(modelName))
            {
                throw new CPFunctionException(Localizable.Messages.ModelNameIsNotSpecified.Text);
            }
            try
            {
                var converter = new SpeechToTextConverter(sourcePath, destinationPath, modelName);

                converter.ConvertFile(SimpleFileContext);
            }
            catch (Exception ex)
            {
                throw new CPFunctionException(ex.Message, ex);
            }
        }
    }
}
