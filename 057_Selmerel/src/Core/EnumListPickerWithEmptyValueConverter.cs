using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Offers the members of <typeparamref name="T"/> as a pick list headed by an empty entry; the
    /// empty entry converts to the enum's default value.
    /// </summary>
    public class EnumListPickerWithEmptyValueConverter<T> : EnumConverter where T : struct, Enum
    {
        public EnumListPickerWithEmptyValueConverter() : base(typeof(T))
        {
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new object[] { string.Empty }
                .Concat(Enum.GetValues<T>().Cast<object>()).ToArray());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && string.IsNullOrEmpty(text))
                return default(T);

            return base.ConvertFrom(context, culture, value);
        }
    }
}
