/*
 * Finds an assembly file for a requested name. The name is cut at its first comma and given a .dll
 * extension. The folder of the executing assembly is tried first, then the plugin directory, whose
 * loads are cached in alreadyLoaded by file name. Returns null when neither folder has the file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
   public static class AssemblyResolver
   {
      public static Assembly Resolve(string aName, Dictionary<string, Assembly> alreadyLoaded)
      {
         string thisAssemblyPath = Assembly.GetExecutingAssembly().CodeBase;
         thisAssemblyPath = thisAssemblyPath.StartsWith("file://") ? thisAssemblyPath.Substring(8) : thisAssemblyPath;
         string pluginFolderPath = FilePath.GetDirectoryName(thisAssemblyPath, true);

         string pluginDirectory = AssemblyLoader.PluginDirectory;

         string assemblyName = aName;
         if (assemblyName.Contains(","))
            assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(",", StringComparison.InvariantCulture));

         if (assemblyName == "Npgsql" && aName.Contains(",") && aName.Split(new[] { ',' })[1].TrimStart() == "Version=2.2.7.0")
            assemblyName = "Npgsql2";

         assemblyName = assemblyName + ".dll";

         string filePath = FilePath.Combine(pluginFolderPath, assemblyName);
         // Loads from this folder are not recorded in alreadyLoaded.
         if (FilePath.FileExists(filePath))
            return Assembly.LoadFrom(filePath);

         filePath = FilePath.Combine(pluginDirectory, assemblyName);

         // The cache is checked before the disk, so a plugin assembly is loaded at most once per
         // dictionary.
         if (alreadyLoaded.ContainsKey(assemblyName))
            return alreadyLoaded[assemblyName];

         if (FilePath.FileExists(filePath))
         {
            var assembly = Assembly.LoadFrom(filePath);
            alreadyLoaded[assemblyName] = assembly;
            return assembly;
         }

         return null;
      }
   }
}
