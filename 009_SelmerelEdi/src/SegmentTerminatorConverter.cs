/*
 * Lets line-break terminators be shown and typed as plain text: carriage return and line feed
 * display as <CR> and <LF>, and those tokens convert back. For example, "\r\n" shows as "<CR><LF>"
 * and converts back to "\r\n".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Selmerel.Edi
{
	public class SegmentTerminatorConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
		                                  object value, Type destinationType)
		{
			if (value != null 
				&& typeof(string) == destinationType)
			{
				return (value as string).Replace("\r", "<CR>").Replace("\n", "<LF>");
			}
			// A null value or a non-string destination yields null instead of throwing.
			return null;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return (value as string).Replace("<CR>", "\r").Replace("<LF>", "\n");
		}
	}
}
