/*
 * Hooks AppDomain assembly resolution to find unresolved assemblies by simple name. It looks first
 * in the executing assembly's folder and then in the rules engine plugin directory. Plugin loads
 * are cached by file name, and every lookup runs under one lock. Each call to Initialize attaches
 * the handler again.
 */
using System.Reflection;

namespace Selmerel.ApiFramework
{
    public static class ServiceAssemblyLoader
    {
        static readonly Dictionary<string, Assembly> LoadedAssemblies = new();
        static readonly object Locker = new();

        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
        
        static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            lock (Locker)
            {
                // Get the folder of the current assembly
                string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (currentDirectory == null)
                {
                    throw new InvalidOperationException("Cannot determine assembly directory.");
                }

                string pluginDirectory = RulesEngine.AssemblyLoader.PluginDirectory;
                
                // Extract the simple assembly name
                var assemblyName = args.Name.Split(',')[0] + ".dll";
                
                // Look for the assembly in the current directory
                string assemblyPath = Path.Combine(currentDirectory, assemblyName);
                // Matches in the application folder are loaded directly and not cached.
                if (File.Exists(assemblyPath))
                {
                    return Assembly.LoadFrom(assemblyPath);
                }
                
                // Look for the assembly in the pluginDirectory
                assemblyPath = Path.Combine(pluginDirectory, assemblyName);
                // The cache is checked only after the application folder misses. Returning null
                // means this handler cannot resolve the name, so the load fails unless another
                // handler resolves it.
                if (LoadedAssemblies.TryGetValue(assemblyName, out Assembly assembly))
                {
                    return assembly;
                }

                if (!File.Exists(assemblyPath))
                {
                    return null;
                }
                
                assembly = Assembly.LoadFrom(assemblyPath);
                LoadedAssemblies[assemblyName] = assembly;
                return assembly;
            }
        }
    }
}
