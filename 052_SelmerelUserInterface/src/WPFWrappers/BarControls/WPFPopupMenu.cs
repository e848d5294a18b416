/*
 * Wraps a WPF ContextMenu as an ISelmerelPopupMenu, rebuilding its items from CommandLinks through
 * WPFUIHelper on each show. The Show overloads pick placement: a fixed screen point, the mouse, or
 * beside the focused element when InputTracker reports a keyboard trigger. When a submenu opens,
 * its command items have their enabled state refreshed.
 */
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;
using MouseButton = System.Windows.Input.MouseButton;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using MouseButtonState = System.Windows.Input.MouseButtonState;
using Point = System.Windows.Point;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selmerel.UserInterface.Interfaces;
using TransferUISkeleton;
using Size = System.Windows.Size;

namespace Selmerel.UserInterface.WPFWrappers.BarControls
{
    public class WPFPopupMenu : ISelmerelPopupMenu
    {
        public String Key { get; set; }
        public ContextMenu _contextMenu { get; set; }
        public ISelmerelBarManager BarManager { get; set; }
        public ISelmerelBarCommandLinkCollection CommandLinks { get; set; } = new WPFBarCommandLinkCollection();
        public ISelmerelPopupMenu UiPopupMenu { get; set; }
        public WPFPopupMenu(string key)
        {
            Key = key;
            _contextMenu = new ContextMenu();
            _contextMenu.Name = key;
        }

        /// <summary>
        /// Rebuilds items and sets the position but does not open the menu; ShowFromKeyboard sets
        /// IsOpen afterwards.
        /// </summary>
        public void Show(Point point)
        {
            _contextMenu.Items.Clear();
            WPFUIHelper.AddPopupMenu(CommandLinks, _contextMenu, MenuItem_SubmenuOpened);
            _contextMenu.Placement = PlacementMode.AbsolutePoint;
            _contextMenu.PlacementRectangle = new Rect(point, new Size(0, 0));
        }

        public void Show(object ownerControl, ContextMenuPlacement placementMode)
        {
            // Mouse placement ignores ownerControl, so no owner ContextMenu is attached and the
            // tracker flags are not reset on this path.
            if (placementMode == ContextMenuPlacement.Mouse)
            {
                _contextMenu.Placement = PlacementMode.MousePoint;
                ShowFromMouse(null);
                return;
            }

            Show(ownerControl);
        }

        public void Show(object ownerControl)
        {
            // GlobalInputHandler sets this flag for Shift+F10 or the Apps key; every other case
            // opens at the mouse.
            if (InputTracker.TriggeredByKeyboard)
            {
                ShowFromKeyboard();
            }
            else
            {
                ShowFromMouse(ownerControl);
            }

            // Clearing both flags after each show keeps a stale keyboard trigger from affecting
            // the next mouse-opened menu.
            InputTracker.ResetFlags();
        }

        private void ShowFromMouse(object ownerControl)
        {
            _contextMenu.Items.Clear();
            WPFUIHelper.AddPopupMenu(CommandLinks, _contextMenu, MenuItem_SubmenuOpened);
            _contextMenu.Placement = PlacementMode.MousePoint;

            if (ownerControl is FrameworkElement element)
            {
                element.ContextMenu = _contextMenu;
            }
            _contextMenu.IsOpen = true;
        }

        private void ShowFromKeyboard()
        {
            if (Keyboard.FocusedElement is FrameworkElement focusedElement)
            {

                var location = focusedElement.PointToScreen(new Point(0, 0));

                // Offsets the menu 60 right and 30 down from the focused element's screen corner,
                // e.g. a corner at (100, 200) gives (160, 230). With no focused FrameworkElement
                // the menu opens with its previous items and placement.
                var placement = new Point(location.X + 60, location.Y + 30);
                Show(placement);
            }
            _contextMenu.IsOpen = true;
        }

        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Only direct MenuItemCommand children backed by a WPFBarCommand are refreshed, the
            // command first so the item then reads its updated state.
            foreach (var item in (e.Source as MenuItemCommand).Items)
            {
                if (item is MenuItemCommand menuItem && menuItem.UiCommand != null)
                {
                    if (menuItem.UiCommand is WPFBarCommand command)
                    {
                        command.SetEnabled();
                        menuItem.SetEnabled();
                    }
                }
            }
        }

        public void Show(object ownerControl, Point point)
        {

        }
    }
}
