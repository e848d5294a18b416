/*
 * Key start value source: none, specified, or the table maximum.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum KeyStartValueType
    {
        None,
        Specified,
        MaximumValueInTable
    }
}
