/*
 * Another module-load event type with no members of its own. Its constructors forward a name or
 * assembly and a load location to the base; the parameterless one is compile-blocked for direct
 * use.
 */
using System;
using System.Reflection;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents
{
	public class FunctionLoadEvent : Selmerel.Events.InternalModuleLoadEvent
	{
        [Obsolete("Only for reflection. Do not use.", true)]
		public FunctionLoadEvent()
        {
        }

        public FunctionLoadEvent(string moduleName, string loadedFrom)
            : base(moduleName, loadedFrom)
        {
        }

        public FunctionLoadEvent(Assembly assembly, string loadedFrom)
            : base(assembly, loadedFrom)
        {
        }
	}
}
