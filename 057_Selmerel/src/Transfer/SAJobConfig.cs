/*
 * Job configuration choices; CreateWfs is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum SAJobConfig
    {
        CreateWfs,
        CreateWfsAndSchd
    }
}
