/*
 * Docking-library document window that hosts one document content control and adapts it to
 * IDocumentWindow. Title, file name and activation calls are forwarded to the base window.
 * SetDocumentWindow installs the content and its icon. On the first Loaded event, the hosted
 * control's Initializing runs once and the handler then detaches itself.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Shared.Collections;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE.WPF
{
    /// <summary>
    /// Interaction logic for DocumentWindowHolder.xaml
    /// </summary>
    public partial class DocumentWindowHolder : DocumentWindow, IDocumentWindow
    {
        /// <summary>
        /// Null whenever Content is absent or is not a document content control.
        /// </summary>
        public IDocumentWindowContentControl ContentControl => this.Content as IDocumentWindowContentControl;

        public bool IsLoading { get; set; }

        /// <summary>
        /// Reads always return an empty string, and writes are discarded.
        /// </summary>
        public string ToolTipText { get => ""; set { } }
        public string FileType { get; set; }

        public void CloseHolder()
        {
            Close();
        }

        public void CloseHolder(TabbedMdiWindowCloseReason reason)
        {
        }

        public DocumentWindowHolder(DockSite dockSite)
            : base(dockSite)
        {
            Loaded += DocumentWindowHolder_Loaded;
        }

        private void DocumentWindowHolder_Loaded(object sender, RoutedEventArgs e)
        {
            ContentControl?.Initializing();
            // Loaded can fire again whenever the element re-enters the visual tree; unsubscribing
            // limits Initializing to the first time.
            Loaded -= DocumentWindowHolder_Loaded;
        }

        public DocumentWindowHolder(DockSite dockSite, string serializationId, string title,
            ImageSource imageSource, object content)
            : base(dockSite, serializationId, title, imageSource, content)
        {
            Loaded += DocumentWindowHolder_Loaded;
        }

        public void SetDocumentWindow(IDocumentWindowContentControl window)
        {
            KeyboardNavigation.SetTabNavigation(this, System.Windows.Input.KeyboardNavigationMode.Continue);

            // Only a UserControl is installed; any other implementation leaves both the content
            // and the icon unchanged.
            if (window is UserControl control)
            {
                this.Content = control;
                // The document's icon is cast to a WPF ImageSource; a value of any other type
                // yields null.
                ImageSource = window.ImageSource as ImageSource;
            }
        }

        string IDocumentWindow.FileName
        {
            get { return base.FileName; }
            set { base.FileName = value; }
        }

        string IDocumentWindow.Title
        {
            get { return base.Title; }
            set { base.Title = value; }
        }

        void IDocumentWindow.Activate(bool v)
        {
            base.Activate(v);
        }

        void IDocumentWindow.Activate()
        {
            base.Activate();
        }
    }
}
