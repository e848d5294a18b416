using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using static Selmerel.UserInterface.Factory.AbstractUiFactory;

namespace Selmerel.UserInterface.WrapperContainers.KeyboardShortcuts
{
    /// <summary>
    /// Concert implemmentation for Factory Pattern design, wraps UI Library Keyboard Shortcut for command object
    /// </summary>
    public class UiBarKeyboardShortcut : ISelmerelBarKeyboardShortcut, IKeyboardShortcutKeyWrapper
    {
        readonly ISelmerelUiFactory _factory = CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);

        /// <summary>
        /// Constructor providing all keys for shortcut will be created
        /// </summary>
        public UiBarKeyboardShortcut(string mode, AKeys chordKey, AKeys key)
            => Wrapper = _factory.CreateKeyboardShortcut(mode, chordKey, key);

        /// <summary>
        /// wrapper for ShortcutDescriptionText of UI component belonging to other kind of UI
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// wrapper for Enabled status of UI component belonging to other kind of UI
        /// </summary>
        public bool Enabled { get => Wrapper.Enabled; set => Wrapper.Enabled = value; }

        /// <summary>
        /// wrapper for Keyboard Shortcut GetMode for UI component belonging to other kind of UI
        /// </summary>
        public string Mode => Wrapper.Mode;

        /// <summary>
        /// wrapper for specific UI component belonging to other kind of UI
        /// </summary>
        public ISelmerelBarKeyboardShortcut Wrapper { get; }

        /// <summary>
        /// wrapper for chord key of UI component belonging to other kind of UI
        /// </summary>
        public AKeys ChordKey => Wrapper.ChordKey;

        /// <summary>
        /// wrapper for key of UI component belonging to other kind of UI
        /// </summary>
        public AKeys Key => Wrapper.Key;
    }
}
