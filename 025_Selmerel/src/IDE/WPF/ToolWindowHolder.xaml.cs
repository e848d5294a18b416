/*
 * Docking-library tool window that holds arbitrary content. Its loading, tooltip and file-name
 * properties are plain stored state. Both constructors set tab navigation to Continue, so Tab
 * moves through the children and then leaves the window instead of cycling inside it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Shared.Collections;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE.WPF
{
    /// <summary>
    /// Interaction logic for ToolWindowHolder.xaml
    /// </summary>
    public partial class ToolWindowHolder : ToolWindow
    {
        public object InnerControl => Content;
        public bool IsLoading { get; set; }
        public string ToolTipText { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }

        public void CloseHolder()
        {
            base.Close();
        }

        public void CloseHolder(TabbedMdiWindowCloseReason reason)
        {
            Close();
        }

        public ToolWindowHolder(DockSite dockSite, string serializationId, string title,
            ImageSource imageSource, object content)
            : base(dockSite, serializationId, title, imageSource, content)
        {
            KeyboardNavigation.SetTabNavigation(this, System.Windows.Input.KeyboardNavigationMode.Continue);
            // The element Name mirrors the serialization id, so the id must also be a valid WPF
            // element name or the assignment throws.
            Name=serializationId;
        }

        public ToolWindowHolder()
        {
            KeyboardNavigation.SetTabNavigation(this, System.Windows.Input.KeyboardNavigationMode.Continue);
        }
    }
}
