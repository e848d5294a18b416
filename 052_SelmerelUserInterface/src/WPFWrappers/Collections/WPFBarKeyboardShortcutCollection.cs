using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFBarKeyboardShortcutCollection
    /// </summary>
    public class WPFBarKeyboardShortcutCollection : List<ISelmerelBarKeyboardShortcut>, ISelmerelBarKeyboardShortcutCollection 
    {
    }
}
