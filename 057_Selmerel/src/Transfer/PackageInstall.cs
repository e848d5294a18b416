/*
 * Holds the R and Python executable folders, persisted through PackageInstallPersister to the
 * "Packages" system file, and launches package-install scripts as background processes that
 * callers poll. The run methods start the interpreter with the script's arguments plus a temp file
 * path, register the process in static dictionaries keyed by script name and by Process, and
 * return at once. Redirected output and error lines collect in those dictionaries through the
 * static handlers. While a process runs, the progress methods return the temp file's text as a
 * percentage; after it exits, they remove the name-keyed entries and report the collected error
 * text. Update copies the folders into JaldaLinContext, which is where the run methods read them
 * from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
	[Serializable]
	public class PackageInstall : PersistableBase
	{
		private FilePath _PyExeDirectory = new FilePath();

		private FilePath _RExeDirectory = new FilePath();

		/// <summary>
		/// These static registries are shared by every instance. A script name can be registered
		/// only once at a time, because Add throws on a duplicate key; the name-keyed entries are
		/// freed only when a progress call sees the process has exited.
		/// </summary>
		public static Dictionary<string, Process> RunningRScriptDetails = new Dictionary<string, Process>();

		public static Dictionary<Process, string> RunningRScriptOutput = new Dictionary<Process, string>();

		public static Dictionary<Process, string> RunningRScriptError = new Dictionary<Process, string>();

		/// <summary>
		/// Maps each script name to the temp file path passed to the script; the progress methods
		/// read this file's text back as the percentage.
		/// </summary>
		public static Dictionary<string, string> RunningRScriptTempFile = new Dictionary<string, string>();

		public static Dictionary<string, Process> RunningPyScriptDetails = new Dictionary<string, Process>();

		public static Dictionary<Process, string> RunningPyScriptOutput = new Dictionary<Process, string>();

		public static Dictionary<Process, string> RunningPyScriptError = new Dictionary<Process, string>();

		public static Dictionary<string, string> RunningPyScriptTempFile = new Dictionary<string, string>();

		public FilePath RExeDirectory
		{
			get
			{
				return _RExeDirectory;
			}
			set
			{
				_RExeDirectory = value;
			}
		}

		public FilePath PyExeDirectory
		{
			get
			{
				return _PyExeDirectory;
			}
			set
			{
				_PyExeDirectory = value;
			}
		}

		public static PackageInstall Load()
		{
			// Returns a default instance when the file is missing or fails with
			// CPObjectPersistenceException; any other exception propagates.
			if (FilePath.FileExists(UserOptions.Instance.GetSystemFilePath("Packages")))
			{
				try
				{
					return new PackageInstallPersister().LoadXmlFromFile(UserOptions.Instance.GetSystemFilePath("Packages"));
				}
				catch (CPObjectPersistenceException)
				{
				}
			}

			return new PackageInstall();
		}

		public void Save()
		{
			new PackageInstallPersister().SaveXmlToFile(this, UserOptions.Instance.GetSystemFilePath("Packages"));
		}

		public void Update()
		{
			// The run methods read the folders from JaldaLinContext, not from this instance, so
			// Update must be called before a run for edited paths to take effect.
			JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory = RExeDirectory;
			JaldaLinContext.ServerConnectPropertiesGeneral.PyExeDirectory = _PyExeDirectory;
		}

		public RunRResponse RunPackageInstallRScript(string RScript)
		{
			try
			{
				string tempFile = TempFileManager.GetTempFileName("InsP");
				// On Linux the file name is appended directly, so the folder must already end with
				// a separator; on Windows a backslash is inserted. A null folder leaves just the
				// file name.
				string fileName = JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory?.ToString() + (JaldaLinContext.IsLinux ? "RScript" : "\\RScript.exe");
                var rarguments = new RArgumentsBase() {RScriptResourceName = RScript};
                rarguments.CreateArguments(null);
                // The temp file path is the last argument; its contents are later read back as
                // progress.
                string arguments =  $"{rarguments} {tempFile}";
				ProcessStartInfo process = new ProcessStartInfo(fileName)
				{
					RedirectStandardInput = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					UseShellExecute = false,
					CreateNoWindow = true,
					Arguments = arguments
				};
				Process RScriptProcess = new Process
				{
					StartInfo = process,
					EnableRaisingEvents = true
				};
				// EnableRaisingEvents makes Exited fire, and that event deletes the temp file held
				// by rarguments.
				RScriptProcess.Exited += (_, _) => rarguments.DeleteTempFile();
				RScriptProcess.Start();
				RScriptProcess.OutputDataReceived += Process_OutputDataReceived;
				RunningRScriptError.Add(RScriptProcess, "");
				RScriptProcess.BeginOutputReadLine();
				RScriptProcess.ErrorDataReceived += Process_ErrorDataReceived;
				RunningRScriptOutput.Add(RScriptProcess, "");
				RScriptProcess.BeginErrorReadLine();
				RunningRScriptDetails.Add(RScript, RScriptProcess);
				RunningRScriptTempFile.Add(RScript, tempFile);
				// Completed here only means the process started; the outcome comes from polling
				// GetRScriptProgress.
				RunRResponse m = new RunRResponse()
				{
					executionType = ExecutionType.Completed
				};
				// Only this script name sets the global running flag, and GetRScriptProgress
				// clears it once the process exits.
				if (RScript.Equals("Packages.R"))
				{
					JaldaLinContext.RPackagesInstallRunning = true;
				}

				return m;
			}
			catch (Exception e)
			{
				// A failure such as a missing executable or a duplicate script name is returned as
				// Terminated with the exception message rather than thrown.
				RunRResponse m = new RunRResponse()
				{
					executionType = ExecutionType.Terminated,
					ErrorString = e.Message
				};
				return m;
			}
		}

		/// <summary>
		/// Terminated with no output means the name is not registered. Completed carries the temp
		/// file text while the process runs. Terminated with "100" is reported once, on the first
		/// poll after exit, because the name entries are removed then.
		/// </summary>
		public RunRResponse GetRScriptProgress(string RScript)
		{
			if (!RunningRScriptDetails.TryGetValue(RScript, out Process RScriptDetails))
			{
				return new RunRResponse()
				{
					executionType = ExecutionType.Terminated
				};
			}

			RunRResponse returnData;
			if (RScriptDetails.HasExited)
			{
				RunningRScriptDetails.Remove(RScript);
				RunningRScriptTempFile.Remove(RScript);

				RunningRScriptError.TryGetValue(RScriptDetails, out string err);
				RunningRScriptOutput.TryGetValue(RScriptDetails, out string outs);
				string error = err;
				// Output lines are appended without separators, so the success marker is found
				// only if it lies within one line. When found, ErrorString holds the localized
				// success text rather than stderr.
				if (outs.Contains("Successfully installed packages."))
				{
					error = Localizable.Messages.RScriptPackageInstallation.Text;
				}
				returnData = new RunRResponse
				{
					executionType = ExecutionType.Terminated,
					OutputString = "100",
					ErrorString = error
				};
				if (RScript.Equals("Packages.R"))
				{
					JaldaLinContext.RPackagesInstallRunning = false;
				}
			}
			else
			{
				RunningRScriptTempFile.TryGetValue(RScript, out string tempFile);
				string percentage = "0";
				try
				{
					if (FilePath.FileExists(tempFile))
					{
						// The text is passed through unparsed, with CRLF removed: "42\r\n" becomes
						// "42". A missing file or a read error leaves "0".
						percentage = FilePath.ReadAllText(tempFile).Replace("\r\n", "");
					}
				}
				catch
				{
				}

				returnData = new RunRResponse
				{
					executionType = ExecutionType.Completed,
					OutputString = percentage
				};
			}

			return returnData;
		}

		private static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			// The final callback has null Data when the stream closes, and appending null adds
			// nothing.
			RunningRScriptError[sender as Process] += e.Data;
		}

		private static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			RunningRScriptOutput[sender as Process] += e.Data;
		}

		/// <summary>
		/// Follows the same polling protocol as GetRScriptProgress, using the Python registries and
		/// flag.
		/// </summary>
		public RunPyResponse GetPyScriptProgress(string PyScript)
		{
			RunPyResponse returnData;
			if (!RunningPyScriptDetails.TryGetValue(PyScript, out var PyScriptDetails))
			{
				return new RunPyResponse
				{
					executionType = ExecutionType.Terminated
				};
			}

			if (PyScriptDetails.HasExited)
			{
				RunningPyScriptDetails.Remove(PyScript);
				RunningPyScriptTempFile.Remove(PyScript);

				RunningPyScriptError.TryGetValue(PyScriptDetails, out string err);
				RunningPyScriptOutput.TryGetValue(PyScriptDetails, out string outs);
				string error = err;
				if (outs.Contains("Successfully installed packages."))
				{
					error = Localizable.Messages.PyScriptPackageInstallation.Text;
				}
				returnData = new RunPyResponse
				{
					executionType = ExecutionType.Terminated,
					OutputString = "100",
					ErrorString = error
				};
				if (PyScript.Equals("Packages.py"))
				{
					JaldaLinContext.PyPackagesInstallRunning = false;
				}
			}
			else
			{
				RunningPyScriptTempFile.TryGetValue(PyScript, out string tempFile);
				string percentage = "0";
				try
				{
					if (FilePath.FileExists(tempFile))
					{
						percentage = FilePath.ReadAllText(tempFile).Replace("\r\n", "");
					}
				}
				catch
				{
				}

				returnData = new RunPyResponse
				{
					executionType = ExecutionType.Completed,
					OutputString = percentage
				};
			}

			return returnData;
		}

		public RunPyResponse RunPackageInstallPyScript(string PyScript)
		{
			try
			{
				string filename = JaldaLinContext.ServerConnectPropertiesGeneral.PyExeDirectory?.ToString() + (JaldaLinContext.IsLinux ? "Python" : "\\Python.exe");
				// The version check runs before anything is registered; a failed or unusable check
				// throws into the catch below and returns Terminated.
				if (!IsValidPyVersion(filename))
				{
					throw new CPException(Localizable.Messages.PyScriptInvalidVersion.Text);
				}

				string tempFile = TempFileManager.GetTempFileName("InsP");
                var pyarguments = new PyArgumentsBase {PyScriptResourceName = PyScript};
                pyarguments.CreateArguments(null);
                // Python scripts receive the temp path through a -FilePath switch rather than as a
                // bare argument.
                string arguments = $"{pyarguments} -FilePath {tempFile}";
				ProcessStartInfo process = new ProcessStartInfo(filename)
				{
					RedirectStandardInput = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					UseShellExecute = false,
					CreateNoWindow = true,
					Arguments = arguments
				};
				Process PyScriptProcess = new Process
				{
					StartInfo = process,
					EnableRaisingEvents = true
				};
				PyScriptProcess.Exited += (_, _) => pyarguments.DeleteTempFile();
				PyScriptProcess.Start();
				PyScriptProcess.OutputDataReceived += Process_OutputDataReceivedPy;
				RunningPyScriptError.Add(PyScriptProcess, "");
				PyScriptProcess.BeginOutputReadLine();
				PyScriptProcess.ErrorDataReceived += Process_ErrorDataReceivedPy;
				RunningPyScriptOutput.Add(PyScriptProcess, "");
				PyScriptProcess.BeginErrorReadLine();
				RunningPyScriptDetails.Add(PyScript, PyScriptProcess);
				RunningPyScriptTempFile.Add(PyScript, tempFile);
				RunPyResponse m = new RunPyResponse()
				{
					executionType = ExecutionType.Completed
				};
				if (PyScript.Equals("Packages.py"))
				{
					JaldaLinContext.PyPackagesInstallRunning = true;
				}

				return m;
			}
			catch (Exception e)
			{
				RunPyResponse m = new RunPyResponse()
				{
					executionType = ExecutionType.Terminated,
					ErrorString = e.Message
				};
				return m;
			}
		}

		private static bool IsValidPyVersion(string filePath)
		{
			bool IsVersionCompatible(string version)
			{
				// Expects the second space-separated part to be dotted numbers. For "3.9.5": 3==3,
				// 9==9, 5>=5 gives true; "3.10.0" passes on 10>9, and "3.8.10" fails.
				var parts = version.Split(' ');
				var numbers = parts[1].Split('.');
				if (int.Parse(numbers[0])>3)
					return true;
				else if (int.Parse(numbers[0])==3)
				{
					if (int.Parse(numbers[1])>9)
						return true;
					else if (int.Parse(numbers[1])==9 && int.Parse(numbers[2])>=5)
						return true;
				}
				return false;
			}
			if (filePath == null)
				throw new Selmerel.Core.CPException(Localizable.Messages.FilePathNotProvided.Text);

			// GetPyVersion reads processOutput, so it is called only after this assignment.
			string processOutput = RunProcess();
			
			string GetPyVersion()
			{
				string versValidator = Localizable.Strings.PythonP1d_d_d;
				var input = Regex.Match(processOutput, versValidator, RegexOptions.IgnoreCase);
				if (input.Success)
				{
					return input.Value;
				}
				return string.Empty;
			}

			// run the process
			string RunProcess()
			{
				ProcessStartInfo process = new ProcessStartInfo(filePath)
				{
					RedirectStandardInput = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					UseShellExecute = false,
					CreateNoWindow = true,
					Arguments = Localizable.Strings.version
				};

				// instantiate the process
				Process executionProcess = new Process
				{
					StartInfo = process
				};

				// execute the process
				executionProcess.Start();
				// Standard output is read in full only after the process exits.
				executionProcess.WaitForExit();

				// capture associated output
				return executionProcess.StandardOutput.ReadToEnd();
			}

			string pythonVersion = GetPyVersion();

			// Output with no version match is reported as an invalid path, not as an incompatible
			// version.
			if (string.IsNullOrEmpty(pythonVersion))
				throw new Selmerel.Core.CPException(Localizable.Messages.FilePathIsInvalid.Text);

			return IsVersionCompatible(pythonVersion);
		}

		private static void Process_ErrorDataReceivedPy(object sender, DataReceivedEventArgs e)
		{
			RunningPyScriptError[sender as Process] += e.Data;
		}

		private static void Process_OutputDataReceivedPy(object sender, DataReceivedEventArgs e)
		{
			RunningPyScriptOutput[sender as Process] += e.Data;
		}
	}
}
