/*
 * Wraps a docking tool window and its registration properties to report title, control type,
 * docking state and focus as a single line of text.
 */
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE.BaseWPF.Descriptors
{
    public class ToolWindowDescriptor : IWindowDescriptor
    {
        private readonly ToolWindow _toolWindow;
        private readonly DockableWindowProperties _properties;

        public ToolWindowDescriptor(ToolWindow toolWindow, DockableWindowProperties properties)
        {
            _toolWindow = toolWindow;
            _properties = properties;
        }

        /// <summary>
        /// Reports the short class name of the registered control, or null when the properties or
        /// their control type are missing.
        /// </summary>
        public string WindowType => _properties?.ControlType?.Name;

        public string Title => _toolWindow?.Title;

        public bool IsActive => _toolWindow.IsActive;

        public DockingWindowState State => _toolWindow.State;

        public string GetDescription()
        {
            // For a focused window the text ends with ", state: " plus the State value, then "
            // [Active]".
            string descr = $"Tool window '{Title}' of type {WindowType}";
            descr += $", state: {State}";

            if (IsActive)
            {
                descr += " [Active]";
            }

            return descr;
        }
    }
}
