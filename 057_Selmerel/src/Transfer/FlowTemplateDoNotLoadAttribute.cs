/*
 * Marks a template class that the template loader must skip.
 */
using System;

namespace Selmerel.Transfer
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class FlowTemplateDoNotLoadAttribute : Attribute
	{
		public FlowTemplateDoNotLoadAttribute()
		{
		}
	}
}
