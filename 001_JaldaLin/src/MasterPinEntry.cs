/*
 * Integer entry for a master PIN from 1 to 99999999, with default 1.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class MasterPinEntry : SelmerelIntegerEntry
{
    public MasterPinEntry(int? value = null) : base(1, 99999999, 1, value)
    { }
}
