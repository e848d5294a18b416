/*
 * Finds the executing assembly's directory and searches it, including subdirectories, for files
 * ending in plugin.dll. PlugInAssemblies records the locations that derived loaders add.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
	public class AssemblyLoader
	{
		public List<string> PlugInAssemblies { get; } = new List<string>();
		private static string RelativePluginPath { get; } = "PlugIn";

		public static string PluginDirectory
		{
			get
			{
				var plugInFolder = RelativePluginPath;
				// The relative name "PlugIn" is not rooted, so it is joined to the assembly
				// directory, giving <assemblyDir>/PlugIn.
				if (!FilePath.IsPathRooted(plugInFolder))
				{
					plugInFolder = GetAssemblyDirectory();
					plugInFolder = FilePath.Combine(plugInFolder, RelativePluginPath);
				}
				return plugInFolder;
			}
		}

		public static string[] GetAssembliesInPluginDirectory()
		{
			var pluginDirectory = GetAssemblyDirectory();
			if (!string.IsNullOrEmpty(pluginDirectory) && FilePath.DirectoryExists(pluginDirectory))
			{
				// Matches any file whose name ends in plugin.dll, in this directory or in any
				// subdirectory.
				return FilePath.GetFiles(pluginDirectory, "*plugin.dll", System.IO.SearchOption.AllDirectories);
			}
			return System.Array.Empty<string>();
		}
		private static string GetAssemblyDirectory()
		{
			var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
			if (string.IsNullOrEmpty(assemblyLocation))
			{
				// An assembly loaded from memory has an empty Location, so the application base
				// directory is used instead.
				return System.AppContext.BaseDirectory;
			}

			assemblyLocation = assemblyLocation.StartsWith("file://")
				? assemblyLocation.Substring(8)
				: assemblyLocation;

			var codeBase = FilePath.GetDirectoryName(assemblyLocation, true);
			if (string.IsNullOrEmpty(codeBase))
			{
				return System.AppContext.BaseDirectory;
			}

			codeBase = codeBase.StartsWith("file://") ? codeBase.Substring(6) : codeBase;
			return codeBase;
		}
	}
}
