/*
 * Data-free marker that may be applied at most once to a class.
 */
using System;

namespace Selmerel.Core
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class RuleFunctionClassAttribute : Attribute
	{
		public RuleFunctionClassAttribute()
		{
		}
	}
}
