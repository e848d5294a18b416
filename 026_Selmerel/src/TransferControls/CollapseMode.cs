/*
 * Chooses which side collapses: left, right or both.
 */
namespace Selmerel.TransferControls
{
    public enum CollapseMode
    {
        Left,
        Right,
        Both
    }
}
