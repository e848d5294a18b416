/*
 * Holds the function list and the plug-in assembly names, and adds classes taken from an assembly.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Selmerel.Core
{
	public interface IFunctionManager
	{
		IFunctionList Functions { get; set; }
		List<string> PlugInAssemblies { get; }
		void AddClassesFromAssembly(Assembly assembly);
	}
}
