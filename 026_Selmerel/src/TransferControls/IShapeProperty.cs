/*
 * Internal contract for a shape property identified by a settable name.
 */
namespace Selmerel.TransferControls
{
    internal interface IShapeProperty
    {
        string Name { get; set; }
    }
}
