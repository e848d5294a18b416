/*
 * Rule functions that check for, wait on and kill operating-system processes by name.
 * IsProcessRunning and TerminateProcess both use GetProcessByName, which takes the first process
 * that Process.GetProcessesByName returns.
 */
using Selmerel.Core;
using Selmerel.Parser;
using System;
using System.Diagnostics;
using System.Threading;
using Selmerel.Localization;

namespace Selmerel.Functions
{
	[RuleFunctionClass]
	public static class ProcessFunctions
	{
		[Function("Checks whether a process is currently running", ReturnDescription = "True if process is running, false otherwise.")]
		[Category("Processes")]
		[Parameter("processName", "Name of the process to check.")]
		public static bool IsProcessRunning(string processName)
		{
			// Blank names return false before any lookup; lookup errors are rethrown wrapped in
			// CPFunctionException.
			if (string.IsNullOrWhiteSpace(processName))
				return false;

			try
			{
				return GetProcessByName(processName) != null ? true : false;
			}
			catch (Exception ex)
			{
				throw new CPFunctionException(ex.Message, ex);
			}
			
		}

		[Function("Wait for a specified amount of milliseconds")]
		[Category("Processes")]
		public static bool Wait(int intVal)
		{
			// Blocks the calling thread; -1 waits forever and other negative values throw.
			System.Threading.Thread.Sleep(intVal);
            return true;
        }

		[Function("Terminates a running process", ReturnDescription = "True the function was able to terminate a running process of the given name, false otherwise.")]
		[Category("Processes")]
		[Parameter("processName", "Name of the process to check.")]
		public static bool TerminateProcess(string processName)
		{
			// The lookup is outside the try, so its exceptions propagate; only a failing Kill
			// turns into false. When several processes share the name, only the first is killed.
			var process = GetProcessByName(processName);
			if (process == null)
				return false;

			try
			{
				process.Kill();
				return true;
			}
			catch
			{
				return false;
			}
		}

		private static Process GetProcessByName(string processName)
		{
			var processes = Process.GetProcessesByName(processName);
			if (processes.Length == 0)
				return null;
			return processes[0];
		}
	}
}
