using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE
{
    /// <summary>
    /// Records what the user last did to a tool window, so the layout can be restored when its
    /// module reloads.
    /// </summary>
    public enum DockableWindowUserStateType
    {        
        /// <summary>
        /// Default state.
        /// </summary>
        Default,
        /// <summary>
        /// User minimized.
        /// </summary>
        UserMinimized,
        /// <summary>
        /// User has maximized the tool window.
        /// </summary>
        UserMaximized,
        /// <summary>
        /// User hid the tool window. This case the tool window will be just hidden, but act as the tool window is still
        ///open after the module is reloaded. This keeps the module tool windows re-openable, but the window does not open
        ///unless the user wants.
        /// </summary>
        UserHidden,
        /// <summary>
        /// User opened the tool window manually so it will remain open after the project is saved and then reopened. If
        /// true then even if the window close flag is true, the window will be auto opened once the module is loaded.
        /// </summary>
        UserVisible,
    }
}
