/*
 * A plain data holder for a keyboard shortcut: a mode string, a chord key and a key, all set by
 * the constructor. Description and Enabled start as null and false.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;


namespace Selmerel.UserInterface.WPFWrappers
{
    public class WPFBarKeyboardShortcut : ISelmerelBarKeyboardShortcut
    {
        public WPFBarKeyboardShortcut(string mode, AKeys chodrKey, AKeys key)
        {
            Mode = mode;
            ChordKey = chodrKey;
            Key = key;
        }

        public AKeys Key { get; set; }
        public AKeys ChordKey { get; set; }
        public string Mode { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
    }
}
