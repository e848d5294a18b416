/*
 * Region layout formats; Unknown is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum RegionFormat
    {
        Unknown,
        LabelValue,
        Table
    }
}
