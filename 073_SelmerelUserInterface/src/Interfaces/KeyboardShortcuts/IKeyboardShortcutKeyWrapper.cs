/*
 * Exposes a Wrapper keyboard shortcut, which is declared non-nullable.
 */
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.Interfaces.KeyboardShortcuts
{
	public interface IKeyboardShortcutKeyWrapper
	{
		ISelmerelBarKeyboardShortcut Wrapper { get; }
	}
}
