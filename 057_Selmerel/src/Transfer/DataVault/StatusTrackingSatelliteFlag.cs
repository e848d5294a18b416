/*
 * Status flags whose EnumDescription labels read Inserted, Updated and Deleted.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataVault
{
    public enum StatusTrackingSatelliteFlag
    {
        [EnumDescription("Inserted")]
        I,
        [EnumDescription("Updated")]
        U,
        [EnumDescription("Deleted")]
        D
    }
}
