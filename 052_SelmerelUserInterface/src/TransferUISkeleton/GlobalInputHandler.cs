/*
 * Installs WPF class handlers that record in InputTracker whether a context menu request came from
 * the right mouse button or from Shift+F10 or the Apps key. WPFPopupMenu reads these flags to
 * choose where to place its menu, then clears them.
 */
using System.Windows;
using System.Windows.Input;

namespace TransferUISkeleton
{
    public class GlobalInputHandler
    {
        /// <summary>
        /// Passing true for handledEventsToo makes both handlers run even when a control has
        /// already marked the event handled.
        /// </summary>
        public static void RegisterGlobalEventHandlers()
        {
            // Handle Right-Click (Mouse)
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnMouseRightClick), true);

            // Handle Menu Button Key (Shift+F10 or Menu Key) -Keyboard
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.KeyDownEvent, new KeyEventHandler(OnKeyDown), true);
        }

        private static void OnMouseRightClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                InputTracker.SetTriggeredByMouse();
            }
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if ((key == Key.F10 && Keyboard.Modifiers == ModifierKeys.Shift) || key == Key.Apps)
            {
                InputTracker.SetTriggeredByKeyboard();
            }
        }
    }
}
