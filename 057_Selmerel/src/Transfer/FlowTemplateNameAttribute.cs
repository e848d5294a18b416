/*
 * Attribute giving a class its flow template name, either set directly or through a constructor.
 */
using System;

namespace Selmerel.Transfer
{
	[AttributeUsage(AttributeTargets.Class)]
	public class FlowTemplateNameAttribute : Attribute
	{
		public FlowTemplateNameAttribute()
		{
		}

		public FlowTemplateNameAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}
}
