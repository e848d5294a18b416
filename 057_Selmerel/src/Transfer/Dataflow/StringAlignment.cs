/*
 * Alignment choices with fixed values 0 to 4, None being 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum StringAlignment
    {
        None = 0,
        Left = 1,
        Right = 2,
        Center = 3,
        LeftForStringsRightForNumbersAndDates = 4
    }
}
