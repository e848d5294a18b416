namespace Selmerel.IDE.BaseWPF.Descriptors
{
    /// <summary>
    /// Provides access to basic window information.
    /// </summary>
    public interface IWindowDescriptor
    {
        /// <summary>
        /// Gets the type of the underlying window or control.
        /// </summary>
        string WindowType { get; }

        /// <summary>
        /// Gets the text displayed in the header for the window.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets whether this window is the currently active window (has focus).
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Returns a text description of this window.
        /// </summary>
        string GetDescription();
    }
}
