/*
 * Contract for a keyed context menu shown over an owner control, optionally placed by
 * ContextMenuPlacement, and tied back to its bar manager.
 */
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.UserInterface.Interfaces.BarControls
{
    public interface ISelmerelPopupMenu
    {
        ISelmerelBarCommandLinkCollection CommandLinks { get; }
        string Key { get; set; }

        void Show(object ownerControl);
        void Show(object ownerControl, ContextMenuPlacement placementMode);

        ISelmerelBarManager BarManager { get; }
    }
}

#nullable enable

namespace Selmerel.UserInterface
{
    public enum ContextMenuPlacement
    {
        None,
        Mouse,
        Keyboard
    }
}
