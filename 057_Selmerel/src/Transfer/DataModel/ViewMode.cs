/*
 * Enumerates three view modes: Entity, Keys and Elements.
 */
namespace Selmerel.Transfer.DataModel
{
    public enum ViewMode
    {
        Entity,
        Keys,
        Elements
    }
}
