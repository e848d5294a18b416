/*
 * Separates flat layouts from hierarchical ones.
 */
namespace Selmerel.Transfer
{
    public enum LayoutType
    {
        Flat,
        Hierarchical
    }
}
