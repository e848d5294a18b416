/*
 * Attaches a text description to a property through an attribute and reads it back by reflection:
 * GetPropertyDescription finds the named public property on the given type, including inherited
 * attributes, and returns the description of the first matching attribute.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public class PropertyDescriptionAttribute : Attribute
	{
		public readonly string Description;

		public PropertyDescriptionAttribute(string description)
		{
			Description = description;
		}
	}

	public static class DescriptionProcessor
	{
		public static string GetPropertyDescription(Type type, string propertyName)
		{
			var attrs = type.GetProperty(propertyName).GetCustomAttributes(typeof(PropertyDescriptionAttribute), true);

			// A property without the attribute is treated as an error rather than giving an empty
			// result, and the localized message names the property.
			if (attrs == null || attrs.Length <= 0)
			{
				throw new Exception(string.Format(Messages.PropertyDescriptionAttributeNotDefinedOnP0.Text, propertyName));
			}

			return (attrs[0] as PropertyDescriptionAttribute).Description;
		}
	}
}
