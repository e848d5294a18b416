/*
 * Builds the function list by loading the product's own assembly and any plug-in assemblies, then
 * registering each type that FunctionList.IsFunctionClass accepts. On lite clients it also listens
 * for server changes and replaces the list with definitions fetched from the current server.
 * Loaded assemblies are cached by path.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Events.ModuleLoadEvents;
using Selmerel.Events;

namespace Selmerel.RulesEngine
{
	public class FunctionManager : AssemblyLoader, IFunctionManager
	{
		private FunctionList _Functions = new FunctionList();
		private readonly ConcurrentDictionary<string, System.Reflection.Assembly> LoadedAssemblies = new();

		public FunctionManager()
		{
			// The server-driven refresh is wired only for the lite client, and only when a server
			// collection exists.
			if (JaldaLinContext.ProductType == ProductType.ClientLite && JaldaLinContext.Client.Servers != null)
			{
				JaldaLinContext.Client.Servers.CurrentServerChanged += Servers_CurrentServerChanged;
				JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += Servers_ServerConnectivityStateChanged;
			}

			AddFunctions();
		}

		public IFunctionList Functions
		{
			get => _Functions;
			// A list that is not a FunctionList becomes null here.
			set => _Functions = value as FunctionList;
		}

		/// <summary>
		///     Adds function(s) in the specified assembly to the function list.
		/// </summary>
		/// <param name="assembly"></param>
		public void AddClassesFromAssembly(System.Reflection.Assembly assembly)
		{
			foreach (System.Type t in assembly.GetTypes())
			{
				if (_Functions.IsFunctionClass(t))
				{
					_Functions.AddFunctionClass(t);
				}
				// This runs once per type, but the Contains check keeps each assembly location
				// listed only once.
				if (!PlugInAssemblies.Contains(assembly.Location))
				{
					PlugInAssemblies.Add(assembly.Location);
				}
			}
		}

		/// <summary>
		///     Adds hard-coded functions
		/// </summary>
		internal void AddFunctions()
		{
			// Each call to LoadFunctions also scans the plug-in folder; plug-ins already in the
			// LoadedAssemblies cache are skipped.
			new string[] { "Selmerel.dll" }.ForEach(LoadFunctions);
		}

		private void RetrieveFunctionsFromServer()
		{
			var proxy = JaldaLinContext.Client.Servers.Current;
			if (proxy == null)
				return;

			try
			{
				var functionInfos = proxy.GetFunctions();
				// The fetched list replaces the locally loaded functions rather than merging with
				// them. If any exception occurs, the current list is kept.
				Functions = new FunctionList(functionInfos);
			}
			catch (Exception)
			{
			}
		}

		private void Servers_ServerConnectivityStateChanged(object sender, ServerConnectivityEventArgs e)
		{
			RetrieveFunctionsFromServer();
		}

		private void Servers_CurrentServerChanged(object sender, EventArgs e)
		{
			RetrieveFunctionsFromServer();
		}

		internal void LoadFunctions(string dllPath)
		{
			var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
			assemblyLocation = assemblyLocation.StartsWith("file://") ? assemblyLocation.Substring(8) : assemblyLocation;

			var thisDll = FilePath.Combine(FilePath.GetDirectoryName(assemblyLocation, true), dllPath);

			if (JaldaLinContext.IsDotNetCore && JaldaLinContext.IsLinux)
			{
				// On .NET Core under Linux, a leading slash is added to the combined path.
				thisDll = "/" + thisDll;
			}

			// The main DLL is always included, even when it is already cached, followed by
			// plug-ins not yet in the cache. Assemblies that fail to load are dropped and raise no
			// load event.
			foreach (System.Reflection.Assembly thisAssemBly in new[] { thisDll }.Concat(GetAssembliesInPluginDirectory().Where(p => !LoadedAssemblies.ContainsKey(p))).Select(s =>
			         {
				         var loadedAssembly = LoadAssembly(s);

				         if (loadedAssembly != null)
				         JaldaLinContext.EventManager.RaiseEvent(new FunctionLoadEvent(loadedAssembly!, nameof(FunctionManager))
					         {
						         EventSource = EventSource.Client
					         });

				         return loadedAssembly;
			         })
			         .Where(item => item != null))
			{
				AddClassesFromAssembly(thisAssemBly);
			}
		}

		internal System.Reflection.Assembly LoadAssembly(string filePath)
		{
			try
			{
				// A cached path returns the assembly loaded earlier, without reloading it.
				if (LoadedAssemblies.TryGetValue(filePath, out var assembly))
				{
					return assembly;
				}

				assembly = System.Reflection.Assembly.LoadFrom(filePath);
				LoadedAssemblies[filePath] = assembly;
				return assembly;
			}
			catch (System.SystemException)
			{
				return null;
			}
		}
	}
}
