/*
 * Declares an older item-data type for a class, along with the converter that upgrades it.
 */
using System;

namespace Selmerel.Transfer
{
	/// <summary>
	/// One class may have several of these; ForceConversion applies the converter whatever the XML
	/// element name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class PreviousTypeAttribute : Attribute
	{
		public PreviousTypeAttribute(Type type, Type converter, bool forceConversion = false)
		{
			Type = type;
			Converter = converter;
			ForceConversion = forceConversion;
		}
		
		public Type Type { get; set; }
		public Type Converter { get; set; }
		public bool ForceConversion { get; set; }
	}
}
