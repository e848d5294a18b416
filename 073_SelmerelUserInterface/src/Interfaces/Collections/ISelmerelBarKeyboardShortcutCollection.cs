using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;

namespace Selmerel.UserInterface.Interfaces.Collections;

/// <summary>
/// The keyboard shortcuts of a bar command.
/// </summary>
public interface ISelmerelBarKeyboardShortcutCollection : IList<ISelmerelBarKeyboardShortcut>
{
}
