/*
 * A dialog that lets the user pick a root directory on one named cloud connection and exposes the
 * result through FilePathString. The embedded tree control does the browsing and raises
 * OnDirectoryFinalized, either from OkClicked when OK is pressed or from a node double-click. This
 * form's handler then turns the chosen path into one without the connection part. Setting
 * FileContext also passes it to the browser handler, and PathAndConnection uses it when it splits
 * the final directory. The window size is saved under two user-default keys and restored from
 * them.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormRootDirectoryCloudBrowserWPF.xaml
    /// </summary>
    public partial class FormRootDirectoryCloudBrowserWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// User-default keys under which OnResizeEnd stores the window size and from which OnLoad
        /// restores it.
        /// </summary>
        private const string DefaultWidthKey = "RootDirectoryBrowserSizeX";
        private const string DefaultHeightSizeKey = "RootDirectoryBrowserSizeY";
        /// <summary>
        /// Stays empty until a non-blank directory has been finalized.
        /// </summary>
        public string FilePathString { get; private set; } = string.Empty;
        private IFileContext _FileContext;
        /// <summary>
        /// While true, OnFormClosing cancels every close. Both button handlers clear it before
        /// calling the base handler.
        /// </summary>
        private bool PreventClosing;
        public FormRootDirectoryCloudBrowserWPF()
        {
            InitializeComponent();
            // The handler is created here so FileContext and the tree control have a handler to
            // work with. UseRoot is off for this browser.
            FileBrowserHandler = new CachedFileBrowserHandler
            {
                UseRoot = false
            };
            RootDirectoryBrowserTreeControl.OnDirectoryFinalized += rootDirectoryBrowserTreeControl_OnDirectoryFinalized;
            Closing += OnFormClosing;
        }

        public string ConnectionName
        {
            get => RootDirectoryBrowserTreeControl.ConnectionName;
            set => RootDirectoryBrowserTreeControl.ConnectionName = value;
        }

        public FileBrowserHandlerWPF FileBrowserHandler
        {
            get => RootDirectoryBrowserTreeControl.FileBrowserHandler;
            set => RootDirectoryBrowserTreeControl.FileBrowserHandler = value;
        }

        public IFileContext FileContext
        {
            get => _FileContext;
            set
            {
                _FileContext = value;
                // Needs FileBrowserHandler to be non-null. The constructor guarantees this unless
                // it is later set to null.
                FileBrowserHandler.FileContext = value;
            }
        }

        private void rootDirectoryBrowserTreeControl_OnDirectoryFinalized(string finalDirectory)
        {
            // The exception leaves the handler. When the event comes from OkClicked, it escapes
            // bitmapButtonOK_Click before the base handler runs.
            if (string.IsNullOrWhiteSpace(finalDirectory))
            {
                throw new Exception(Localizable.Messages.RootDirectoryCannotBeEmpty.Text);
            }

            PathAndConnection pathConn = new PathAndConnection(finalDirectory, FileContext);
            // Keeps only the path part. The connection part is dropped.
            FilePathString = pathConn.PathWithoutConnection;
        }

        protected override void bitmapButtonOK_Click(Object sender, EventArgs e)
        {
            // Finalizes the selection first, so FilePathString is set before the base OK handling
            // runs. If the placeholder node or nothing is selected, no event is raised and
            // FilePathString keeps its earlier value.
            RootDirectoryBrowserTreeControl.OkClicked();
            PreventClosing = false;
            base.bitmapButtonOK_Click(sender, e);
        }
        
        protected override void bitmapButtonCancel_Click(Object sender, EventArgs e)
        {
            PreventClosing = false;
            base.bitmapButtonCancel_Click(sender, e);
        }
        
        protected void OnFormClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = PreventClosing;
        }

        protected void OnResizeEnd(EventArgs e)
        {
            // Sizes are written with the invariant culture so that OnLoad's int parse reads them
            // back the same way under any locale.
            JaldaLinContext.Client.UserContext.DepositDefault(DefaultWidthKey, Width.ToString(CultureInfo.InvariantCulture));
            JaldaLinContext.Client.UserContext.DepositDefault(DefaultHeightSizeKey, Height.ToString(CultureInfo.InvariantCulture));
        }

        protected void OnLoad(EventArgs e)
        {
            // Restores the size only when both keys exist. A value that does not parse as an int,
            // such as a fractional width like "640.5", leaves the default size unchanged.
            if (JaldaLinContext.Client.UserContext.IndexOfDefault(DefaultWidthKey) == -1
                || JaldaLinContext.Client.UserContext.IndexOfDefault(DefaultHeightSizeKey) == -1)
            {
                return;
            }

            if (Int32.TryParse(JaldaLinContext.UserContext[DefaultWidthKey].Value, out int width)
                && Int32.TryParse(JaldaLinContext.UserContext[DefaultHeightSizeKey].Value, out int height))
            {
                Width = width;
                Height = height;
            }
        }
    }
}
