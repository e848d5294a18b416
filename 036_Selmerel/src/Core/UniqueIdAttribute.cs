/*
 * Assembly-level attribute carrying one identifier string, empty when constructed without
 * arguments.
 */
using System;

namespace Selmerel.Core
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class UniqueIDAttribute : Attribute
	{
		public UniqueIDAttribute() : this(String.Empty) { }

		public UniqueIDAttribute(string id)
		{
			Id = id;
		}

		public string Id { get; }
	}
}
