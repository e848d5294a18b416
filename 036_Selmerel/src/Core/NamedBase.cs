/*
 * Base class that gives a type a settable, overridable Name, with constructors that leave it
 * empty, copy it from another instance, or take it directly.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace Selmerel.Core
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Name}")]
	public class NamedBase : INamed
	{
		public NamedBase() { }

		/// <summary>
		/// Copies only Name; a null source throws.
		/// </summary>
		public NamedBase(NamedBase source)
		{
			Name = source.Name;
		}
		public NamedBase(string name) 
		{
			Name = name;
		}
		public virtual string Name { get; set; }
	}
}
