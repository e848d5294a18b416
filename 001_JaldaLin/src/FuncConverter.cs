/*
 * Binding converter that casts the incoming value to Tin and returns what the supplied delegate
 * gives back; it handles only the source-to-target direction.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class FuncConverter<Tin, Tout> : IValueConverter
    {
        private readonly Func<Tin, Tout> _func;
        public FuncConverter(Func<Tin, Tout> func)
        {
            _func = func;
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Tin throws InvalidCastException; a null value reaching a
            // value-type Tin throws too.
            return _func((Tin)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
