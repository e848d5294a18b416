/*
 * A module-load event type that adds nothing to its base. Both working constructors forward a
 * module name or an assembly, plus where it was loaded from; calling the parameterless one
 * directly fails compilation, which leaves it for reflection.
 */
using System;
using System.Reflection;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents
{
	public class DbProviderManagerLoadEvent : Selmerel.Events.InternalModuleLoadEvent
	{
        [Obsolete("Only for reflection. Do not use.", true)]
		public DbProviderManagerLoadEvent()
        {
        }

        public DbProviderManagerLoadEvent(string moduleName, string loadedFrom)
            : base(moduleName, loadedFrom)
        {
        }

        public DbProviderManagerLoadEvent(Assembly assembly, string loadedFrom)
            : base(assembly, loadedFrom)
        {
        }
	}
}
