/*
 * Runs a Python script as a child process, reads its stderr, and turns what it finds there into
 * exceptions. RunPyScript calls RunProcess and then ErrorHandler. An ErrorHandler that returns
 * without throwing means success. Derived executers override ErrorHandler to match their own
 * script errors first and then call this version. This version covers path, permission, traceback
 * and missing-package errors, and then checks that every file in FilesToCheck was produced.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Transfer.Dataflow
{
	using Selmerel.Core;
	using Selmerel.Localization;
	using System.IO;

	public class PyExecuterBase
	{
		protected DataflowItemDataAnalytics AnalyticsModel;
		public string PyScriptExePath;
		public string PyScriptPath ;

		/// <summary>
		/// Local installs use a fixed interpreter path. Cloud deployments read the configured
		/// Python executable.
		/// </summary>
		public PyExecuterBase()
		{
			if (!JaldaLinContext.IsCloudDeployment)
			{
				PyScriptExePath = @"C:\Program Files\Selmerel Software\Softwares\Python311\python.exe";
                return;
			}
			PyScriptExePath = PythonNetEnvironmentOptions.Default.PythonExecutablePath.Path;
		}

		public PyExecuterBase(DataflowItemDataAnalytics AnalyticsModel) : this()
		{
			this.AnalyticsModel = AnalyticsModel;
		}


		public void RunPyScript(PyArgumentsBase args)
		{
			var errorStr = RunProcess(args);
			ErrorHandler(errorStr, args);
		}

		/// <summary>
		/// Checks run in a fixed order and throw on the first match. The file-existence loop at the
		/// end runs only if no earlier check returned or threw.
		/// </summary>
		public virtual void ErrorHandler(string errorStr, PyArgumentsBase args)
		{
			if (errorStr.Contains("'file' must be non-empty string"))
			{
				throw new Exception($"SaveModelFile: {Localizable.Messages.PathCannotBeEmpty.Text}");
			}

			if (errorStr.Contains("Permission denied"))
			{
				string failedPath = ExtractPathFromPermissionDeniedError(errorStr);
				string message = Localizable.Messages.PythonGeneratedError.Text;

				if (!String.IsNullOrWhiteSpace(failedPath))
				{
					message += $" \nPermission denied for path: {failedPath}.";
				}

				throw new CPException(message, new PyScriptException(errorStr));
			}

			// A run that logs "Execution started" but never "Execution completed" stopped partway
			// through. Only the text after the last "Traceback" is kept as the inner exception. If
			// that text is blank once CRLFs are removed, the method returns without throwing and
			// skips the file check.
			if (errorStr.Contains("Execution started") && !errorStr.Contains("Execution completed"))
			{
				var lastIndex = errorStr.Split(new string[] {"Traceback"}, StringSplitOptions.None);
				if (string.IsNullOrWhiteSpace(lastIndex[lastIndex.Length - 1].Replace("\r\n", "")))
					return;
				errorStr = lastIndex[lastIndex.Length - 1];
				throw new Exception(Localizable.Messages.PythonGeneratedError.Text,
					new Exception(errorStr));
			}

			if (errorStr.Contains("No module named"))
			{
				// The module name is whatever follows the phrase, trimmed. For example, "No module
				// named 'pandas'" gives "'pandas'", quotes included.
				var packageName = ExtractPackageName(errorStr);
				throw new CPException(string.Format(Localizable.Messages.MissingPyScriptPackage.Text, packageName),
					new PyScriptException(errorStr));
			}

			// Scripts with no expected outputs are treated as successful once the earlier checks
			// pass.
			if (args.FilesToCheck == null || args.FilesToCheck.Length == 0)
				return;
			foreach (var filePath in args.FilesToCheck)
			{
				// A missing output is reported with the whole stderr text as the inner exception,
				// because the script may have failed without a recognizable message.
				if (!FilePath.FileExists(filePath))
				{
					throw new Exception(Localizable.Messages.PythonGeneratedError.Text,
						new Exception(errorStr));
				}
			}
		}

		private object ExtractPackageName(string errorStr)
		{
			var startIndex = errorStr.IndexOf("No module named") + "No module named".Length;
			return errorStr.Substring(startIndex).Trim();
		}

		/// <summary>
		/// Reads the path from the last "Permission denied:" in the text. For example, "
		/// 'C:\\out\\a.csv'" becomes C:\out\a.csv once quotes are trimmed and doubled backslashes
		/// collapsed. It returns an empty string when the text is blank or the marker is missing.
		/// </summary>
		private static string ExtractPathFromPermissionDeniedError(string errorStr)
		{
			if (string.IsNullOrWhiteSpace(errorStr))
			{
				return string.Empty;
			}

			int index = errorStr.LastIndexOf("Permission denied:", StringComparison.Ordinal);
			if (index < 0)
			{
				return string.Empty;
			}

			// Take everything after "Permission denied:"
			string path = errorStr.Substring(index + "Permission denied:".Length);

			// Stop at newline in case more traceback follows
			path = path.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)[0].Trim();

			// Strip trailing quotes and whitespace sometimes python adds "'path" or : prefix
			path = path.Trim().Trim('\'', '"');

			// Normalize Python escaped backslashes ("\\\\" → "\")
			path = path.Replace("\\\\", "\\");

			return path;
		}

		/// <summary>
		/// Returns the child's stderr, and ErrorHandler reads that string. While a package install
		/// is running, no process starts, and a failure text is returned in its place.
		/// </summary>
		public virtual string RunProcess(PyArgumentsBase arguments)
		{
			if (JaldaLinContext.PyPackagesInstallRunning)
			{
				return "Execution Failed: Package Installation Script is running.";
			}


			// Only stderr is redirected. Reading it to the end before WaitForExit keeps the child
			// from blocking on a full pipe.
			var startInfo = new ProcessStartInfo(PyScriptExePath)
			{
				RedirectStandardError = true,
				UseShellExecute = false,
				CreateNoWindow = true,
				Arguments = arguments.ToString(),
			};

			// In QA, debug or instrumentation runs, the arguments are also written to a file.
			if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
			{
				arguments.CreateArgumentsFile();
			}

			var process = new Process
			{
				StartInfo = startInfo
			};

			process.Start();

			var errorStr = process.StandardError.ReadToEnd();
			process.WaitForExit();
			return errorStr;
		}

	}

	/// <summary>
	/// Marks exceptions that wrap raw Python stderr, kept as the inner exception beneath the
	/// localized CPException.
	/// </summary>
	public class PyScriptException : Exception
	{
		public PyScriptException(string message) : base(message)
		{
		}
		public PyScriptException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
