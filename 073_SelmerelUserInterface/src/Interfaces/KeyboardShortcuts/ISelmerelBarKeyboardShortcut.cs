/*
 * Describes a bar keyboard shortcut by its key, chord key, mode and description, with an enabled
 * flag that can be set.
 */
using Selmerel.Core;

namespace Selmerel.UserInterface.Interfaces.KeyboardShortcuts
{
	public interface ISelmerelBarKeyboardShortcut
	{
		string Description { get; }
		AKeys ChordKey { get; }
		bool Enabled { get; set; }
		AKeys Key { get; }
		string Mode { get; }
	}
}
