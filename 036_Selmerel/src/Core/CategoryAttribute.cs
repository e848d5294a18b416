/*
 * Tags a method with a category name; AllowMultiple lets one method carry several.
 */
using System;

namespace Selmerel.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CategoryAttribute : Attribute
	{
		public string Name;

		public CategoryAttribute(string name)
		{
			Name = name;
		}

	}
}
