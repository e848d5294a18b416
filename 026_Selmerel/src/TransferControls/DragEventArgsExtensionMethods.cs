/*
 * Extension methods on DragEventArgs that report keyboard modifier state during a drag by querying
 * the WPF Keyboard class; the event args themselves are never read. ShiftKey, ControlKey and
 * AltKey test Keyboard.Modifiers flags, while NoKey checks six physical keys one by one.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Selmerel.TransferControls
{
    static class DragEventArgsExtensionMethods
    {
        const int IntKeyMask = 0xFF;

        public static bool ShiftKey(this DragEventArgs dragEventArgs)
        {
            return Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
        }

        public static bool ControlKey(this DragEventArgs dragEventArgs)
        {
            return Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
        }

        public static bool AltKey(this DragEventArgs dragEventArgs)
        {
            return Keyboard.Modifiers.HasFlag(ModifierKeys.Alt);
        }

        /// <summary>
        /// This is true only when neither the left nor the right Alt, Ctrl or Shift key is down;
        /// the Windows key is not considered.
        /// </summary>
        public static bool NoKey(this DragEventArgs dragEventArgs)
        {
            return (
                        !Keyboard.IsKeyDown(Key.LeftAlt)  &&
                        !Keyboard.IsKeyDown(Key.RightAlt) &&
                        !Keyboard.IsKeyDown(Key.LeftCtrl) &&
                        !Keyboard.IsKeyDown(Key.RightCtrl) &&
                        !Keyboard.IsKeyDown(Key.LeftShift) &&
                        !Keyboard.IsKeyDown(Key.RightShift)
                    );
        }
    }
}
