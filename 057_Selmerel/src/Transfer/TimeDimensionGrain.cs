/*
 * Time dimension grains; Hours is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum TimeDimensionGrain
    {
        Hours,
        Minute,
        Second,
        amOrpm
    }
}
