/*
 * Integer entry for fixture numbers, built with fixed base arguments 1, 9999 and 100.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class FixtureNumberEntry : SelmerelIntegerEntry
    {
        public FixtureNumberEntry(int? value = null) : base(1, 9999, 100, value)
        {
        }
    }
}
