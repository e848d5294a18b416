/*
 * Popup menu contract: Show takes an optional context control that defaults to null.
 */
namespace Selmerel.BaseControls
{
    public interface IPopupMenuBase
    {
        void Show(object contextControl = null);
    }
}
