/*
 * Byte-backed enum listing Text, Int, Float, DateTime and Boolean as values 0 to 4.
 */
using System;

namespace Selmerel.WindowsControls
{
    public enum ADGVFilterMenuDataType : byte { Text = 0, Int = 1, Float = 2, DateTime = 3, Boolean = 4 };
}
