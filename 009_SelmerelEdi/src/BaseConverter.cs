/*
 * A string converter that marks its values as a fixed, exclusive drop-down list. The list is empty
 * unless a subclass overrides GetStandardValues.
 */
using System;
using System.ComponentModel;

namespace Selmerel.Edi
{
	public class BaseConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Array.Empty<string>());
		}
	}
}
