/*
 * Contract for an editor that adds, removes and steps through items, with flags that report which
 * actions are currently allowed.
 */
namespace Selmerel.TransferControls
{
    public interface ISupportsCrudEditor
    {
        void AddItem();
        void RemoveItem();
        void MoveToNextItem();
        void MoveToPreviousItem();

        bool CanMoveToNextItem { get; }
        bool CanDeleteItem { get; }
        bool CanMoveToPreviousItem { get; }
    }
}
