/*
 * Shows a file tree for a single FTP connection inside BrowserPane's expander. AddDataSource
 * builds the tree and its handler, registers the connection with a file context, stores it in
 * FtpInfo and fills the tree through RefreshView. RefreshView can later run from any thread and
 * refills the tree from FtpInfo, while tile events, expansion and labels pass through to
 * BrowserPane.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.MultitenantLandlordService;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FileSourcePaneWPF : BaseUserControlWPF, IDataSourcePane
    {
        /// <summary>
        /// RefreshView reads this, so it must be set before RefreshView runs.
        /// </summary>
        public FtpConnectInfo FtpInfo { get; set; }

        public FileSourcePaneWPF()
        {
            InitializeComponent();
            InitializeEvents();
        }


        public FileBrowserTreeWPF Tree { get; set; }


        private void InitializeEvents()
        {
            BrowserPane.Click += BrowserPane.ToolboxTile_Click;
        }

        public void AddTree()
        {
        }

        public void RemoveTree()
        {
            BrowserPane.IsExpanded = false;
        }

        protected override void RefreshView()
        {
            // Calls from another thread are re-run on the UI thread through Dispatcher.Invoke,
            // which blocks the caller until the refresh finishes.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(RefreshView);
                return;
            }

            Tree.FillTreeSingle(FtpInfo);
            // Assumes FillTreeSingle produced at least one node; with none, Nodes[0] throws.
            var node = (System.Windows.Controls.TreeViewItem) Tree.Nodes[0];
            // Every refresh collapses the first node.
            node.IsExpanded = false;
        }

        public void AddDataSource(FtpConnectInfo ftpInfo, bool expandFirstNode = false)
        {
            Tree = new FileBrowserTreeWPF();
            Tree.BorderThickness = new Thickness(0);
            // The handler gets its own context that holds only this connection, keyed by
            // sharedConnectionName.
            var handler = new FileBrowserHandlerWPF
            {
                FileContext = new SimpleFileContext(null)
            };
            ((SimpleFileContext)handler.FileContext)?.AddFileConnectionInfo(
                ftpInfo.sharedConnectionName,
                ftpInfo
            );

            handler.IncludeFiles = true;
            Tree.FileBrowserHandler = handler;
            // Set before RefreshView, which fills the tree from this property.
            FtpInfo = ftpInfo;
            RefreshView();
            
            var node = (System.Windows.Controls.TreeViewItem) Tree.Nodes[0];
            // Overrides the collapse RefreshView just applied, so expandFirstNode decides the
            // initial state.
            node.IsExpanded = expandFirstNode;
            BrowserPane.expander.Content = Tree;
        }

        public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnTileSelected
        {
            add => BrowserPane.RaiseEventOnTileSelected += value;
            remove => BrowserPane.RaiseEventOnTileSelected -= value;
        }

        public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnCollapseTile
        {
            add => BrowserPane.RaiseEventOnCollapseTile += value;
            remove => BrowserPane.RaiseEventOnCollapseTile -= value;
        }

        public bool IsExpanded
        {
            get
            {
                return BrowserPane.IsExpanded;
            }
            set
            {
                BrowserPane.IsExpanded = value;
            }

        }

        public string Text
        {
            get { return BrowserPane.Text; }
            set { BrowserPane.Text = value; }
        }

        public string ScriptLabel
        {
            get { return BrowserPane.ScriptLabel; }
            set { BrowserPane.ScriptLabel = value; }
        }
    }
}
