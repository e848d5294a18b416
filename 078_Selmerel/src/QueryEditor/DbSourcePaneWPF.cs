/*
 * Shows a database tree for one DatabaseInfo inside BrowserPane's expander and forwards tile
 * events, expansion state and labels to BrowserPane.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public partial class DbSourcePaneWPF : BaseUserControlWPF, IDataSourcePane
    {
        public DbBrowserControlTreeWPF Tree { get; set; }

        public DbSourcePaneWPF()
        {
            InitializeComponent();
            InitializeEvents();
        }


        private void InitializeEvents()
        {
            // Routes the tile Click to BrowserPane's own tile handler.
            BrowserPane.Click += BrowserPane.ToolboxTile_Click;
        }

        /// <summary>
        /// Subscribers attach directly to BrowserPane's event, so removing one needs the same
        /// delegate instance.
        /// </summary>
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

        public void AddTree()
        {
        }

        /// <summary>
        /// Collapses the pane only; the tree stays as the expander content.
        /// </summary>
        public void RemoveTree()
        {
            BrowserPane.IsExpanded = false;
        }

        /// <summary>
        /// Each call builds a fresh tree and replaces the expander content, dropping any earlier
        /// tree; RefreshView(false) fills it before it is shown.
        /// </summary>
        public void AddDataSource(DatabaseInfo dbInfo)
        {
            Tree = new DbBrowserControlTreeWPF();
            Tree.TreeDbInfo = dbInfo;
            Tree.RefreshView(false);
            BrowserPane.expander.Content = Tree;
        }
    }
}
