using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base implementation for commands on  the path mappings control.
    /// </summary>
    internal abstract class ServerPathMappingControlCommandBase : CommandBaseWPF
    {
        /// <summary>
        /// Every command shares one category, and each takes its own runtime type name, so names
        /// differ per subclass.
        /// </summary>
        protected ServerPathMappingControlCommandBase()
        {
            Category = "ServerPathMapping";
            Name = GetType().Name;
        }

        /// <summary>
        /// Indicates that the menu item and the toolbar button state.
        /// </summary>
        public override bool Enabled
        {
            // A command is usable only when its context control is a ServerPathMappingControlWpf;
            // any other context or null disables it.
            get { return PathMappingControl != null; }
        }

        /// <summary>
        /// Indicates that the command is accessible from the popup menu.
        /// </summary>
        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        protected ServerPathMappingControlWpf PathMappingControl
        {
            // The "as" cast returns null for an unexpected context type, and Enabled relies on
            // that.
            get { return ContextControl as ServerPathMappingControlWpf; }
        }
    }
}
