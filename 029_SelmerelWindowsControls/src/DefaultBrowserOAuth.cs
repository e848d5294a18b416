using Microsoft.Win32;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The system default browser for the OAuth sign-in in a browser: its registry name (ProgId) and
	/// executable, and whether the last sign-in's resources were cleared.
	/// </summary>
	public static class DefaultBrowserOAuth
	{
		private static readonly string[] AllowedBrowserNames = { "MSEdgeHTM", "ChromeHTML", "FirefoxURL-308046B0AF4A39CB" };

		public static bool IsWindowsOs => OperatingSystem.IsWindows();

		public static string DefaultBrowserName { get; set; }

		public static bool IsCleared { get; set; } = true;

		/// <summary>
		/// Reads the default browser's name and returns its executable path; empty when none is found.
		/// </summary>
		public static string GetDefaultBrowserPath()
		{
			IsCleared = false;
			if (!IsWindowsOs)
				return string.Empty;

			using (var userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
				DefaultBrowserName = userChoice?.GetValue("ProgId") as string;
			if (string.IsNullOrEmpty(DefaultBrowserName))
				return string.Empty;

			using var command = Registry.ClassesRoot.OpenSubKey(DefaultBrowserName + @"\shell\open\command");
			var commandLine = command?.GetValue(null) as string;
			if (string.IsNullOrWhiteSpace(commandLine))
				return string.Empty;

			commandLine = commandLine.Trim();
			if (commandLine.StartsWith("\""))
				return commandLine.Substring(1, commandLine.IndexOf('"', 1) - 1);
			var exeEnd = commandLine.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
			return exeEnd < 0 ? commandLine : commandLine.Substring(0, exeEnd + 4);
		}

		public static bool AllowedDefaultBrowserName()
		{
			return AllowedBrowserNames.Contains(DefaultBrowserName);
		}

		public static void CleanTask()
		{
			DefaultBrowserName = null;
			IsCleared = true;
		}
	}
}
