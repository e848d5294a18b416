/*
 * Runs a dockable WinForms panel that shows one navigation-bar pane per database connection, with
 * a DbBrowserControlTree expected as the first child of each pane's first child control. When the
 * control loads, and whenever the server connectivity state changes, it reloads the saved
 * connection list from the user context, adds a pane for each entry and refreshes the selected
 * tree. When the main IDE form closes, it writes the current list back under the same key. Panes
 * are matched to a DatabaseInfo by comparing GetDetail(true), so adding a connection that is
 * already shown only selects its pane.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public partial class DbBrowserControl : BaseDockableControlWithBanner, ISupportsDataBrowsing
    {
        public delegate void AddSourceDelegate(DatabaseInfo dbInfo);
        /// <summary>
        /// Key under which the connection list is stored in the user context. RestoreConnections
        /// reads it and DbBrowserControl_FormClosing writes it.
        /// </summary>
        private const string SavedConnections = "DbBrowserSavedConnections";
        /// <summary>
        /// True only while GetTableNode calls AddDataSource, so that the pane selection made there
        /// does not start the auto-refresh in navigationBar1_SelectionChanged.
        /// </summary>
        private bool _Refresh;

        public DbBrowserControl()
        {
            InitializeComponent();
            // In the designer, skip the event wiring and toolbar setup, which need the running IDE
            // and its context.
            if (DesignMode)
                return;
            navigationBar1.SelectionChanged += navigationBar1_SelectionChanged;
            this.Load += DbBrowserControl_Load;
            SetupToolbar();
        }

        private async void DbBrowserControl_Load(object sender, EventArgs e)
        {
            // Any connectivity change reruns the whole populate path, including the restore of
            // saved connections. Because AddDataSource selects an existing matching pane instead
            // of creating one, repeated restores do not duplicate panes.
            JaldaLinContext.Servers.ServerConnectivityStateChanged += async (a, eventArgs) =>
            {
                await PopulateTreeAsync();
            };

            await PopulateTreeAsync();
        }
        private async Task PopulateTreeAsync()
        {
            try
            {
                // With no current server, nothing is restored or refreshed.
                if (JaldaLinContext.Servers.Current is null)
                {
                    return;
                }

                // Restoring first creates the panes, so that SelectedControlTree can find a tree
                // to refresh.
                RestoreConnections();

                if (SelectedControlTree is null)
                {
                    return;
                }

                await SelectedControlTree.RefreshViewAsync(false);
            }
            catch (Exception x)
            {
                // Errors are shown to the user here rather than thrown, because the callers are
                // async void event handlers.
                InfoBox.ShowError(x);
            }
        }
        public SelmerelToolbar Toolbar { get; private set; }

        public int SelectedPaneIndex
        {
            get
            {
                // Returns -1 when there are no panes or none is selected.
                if (navigationBar1.Panes.Count <= 0 || navigationBar1.SelectedIndex < 0) return -1;
                return navigationBar1.SelectedIndex;
            }
        }

        public DbBrowserControlTree SelectedControlTree
        {
            get
            {
                // Null when no pane is selected. The cast throws if the nested control is not a
                // DbBrowserControlTree.
                return (DbBrowserControlTree)navigationBar1.SelectedPane?.Controls[0].Controls[0];
            }
        }

        private async void navigationBar1_SelectionChanged(object sender, EventArgs e)
        {
            if (_Refresh)
                return;

            // Only an empty tree whose earlier auto-connect has not failed is refreshed. This
            // keeps a failing connection from being retried each time its pane is reselected.
            if (SelectedControlTree != null && SelectedControlTree.IsTreeEmpty && !SelectedControlTree.AutoConnectFailed)
            {
                await SelectedControlTree.RefreshViewAsync(false);

                // SelectedControlTree is read again because the selection may have changed during
                // the await. A tree that is still empty is flagged, so later selections skip it.
                if (SelectedControlTree != null && SelectedControlTree.IsTreeEmpty)
                    SelectedControlTree.AutoConnectFailed = true;
            }
        }

        private void RestoreConnections()
        {
            // A null result means nothing has been saved yet.
            var dbInfos = (DbBrowserSavedConnections)JaldaLinContext.UserContext.RetrieveAndDeserialize(SavedConnections, typeof(DbBrowserSavedConnections));
            if (dbInfos != null)
                AddDataSources(dbInfos.DbInfos.ToArray());
        }

        private void SetupToolbar()
        {
            var im = IdeManager.Instance;
            var builder = new StandardToolbarBuilder();

            // Toolbar is created in InitializeComponent, which the constructor runs before this
            // method, so it exists when it is built and registered.
            builder.BuildBrowserToolBar(Toolbar);
            Toolbar.BarManager = im.BarManager;
            im.ToolBars.Add(Toolbar);
            im.Form.FormClosing += DbBrowserControl_FormClosing;
        }

        private void DbBrowserControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            JaldaLinContext.UserContext.SerializeAndDeposit(SavedConnections, new DbBrowserSavedConnections(GetDataSources()));
        }

        public async Task ShowTable(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            // For a null table the window is not activated.
            if (tableInfo == null) return;
            var node = await GetTableNode(dbInfo, tableInfo);
            if (node != null)
            {
                SelectedControlTree.SelectedNode = node;
                node.EnsureVisible();
            }
            // The browser window is activated even when no matching table node was found.
            IdeManager.Instance.ActivateDockableWindow("DbBrowser", true);
        }

        private async Task<TableNode> GetTableNode(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            _Refresh = true;
            AddDataSource(dbInfo);
            _Refresh = false;
            // Returns null when no pane holds a tree for this connection, for example after
            // AddDataSource caught a provider error.
            if (!(GetExistingPane(dbInfo)?.Controls[0].Controls[0] is DbBrowserControlTree))
                return null;
            if (tableInfo == null) return null;
            return await SelectedControlTree.GetNodeForTableInfo(dbInfo, tableInfo) as TableNode;
        }

        public void AddDataSource(DatabaseInfo dbInfo, bool makeCurrent = false)
        {
            try
            {
                // An existing pane for the same connection is selected. Otherwise CreateNewPanel
                // builds one and is told whether to make it current.
                var pane = GetExistingPane(dbInfo);
                if (pane != null)
                    navigationBar1.SelectedPane = pane;
                else
                    CreateNewPanel(dbInfo, makeCurrent);
            }
            catch (DbProviderException x)
            {
                InfoBox.ShowError(x);
            }
        }

        private NavigationPane GetExistingPane(DatabaseInfo dbInfo)
        {
            foreach (NavigationPane pane in navigationBar1.Panes)
            {
                try
                {
                    // A pane whose detail lookup throws DbProviderException is skipped, and the
                    // search moves on to the next pane.
                    if (pane.Controls[0].Controls.Count > 0 && pane.Controls[0].Controls[0] is DbBrowserControlTree && ((DbBrowserControlTree)pane.Controls[0].Controls[0]).TreeDbInfo.GetDetail(true) == dbInfo.GetDetail(true))
                        return pane;
                }
                catch (DbProviderException)
                {
                }
            }
            return null;
        }

        private string GetAccessFileWithoutPath(string fullPath)
        {
            // Null or empty input gives an empty string, and an invalid path is returned
            // unchanged. Otherwise only the file name part is returned.
            if (string.IsNullOrEmpty(fullPath))
                return string.Empty;

            if (!Common.IsFilePathValid(fullPath))
                return fullPath;

            return FilePath.GetFileName(fullPath);
        }

        public void DisconnectDataSource()
        {
            if (navigationBar1.SelectedPane != null)
                navigationBar1.Panes.Remove(navigationBar1.SelectedPane);
        }

        public async Task RefreshDataSource()
        {
            if (navigationBar1.SelectedPane != null)
                await ((DbBrowserControlTree)navigationBar1.SelectedPane.Controls[0].Controls[0]).RefreshViewAsync(refreshAsync: true);
        }

        public bool IsDisconnectEnabled()
        {
            return navigationBar1.SelectedPane != null;
        }

        public bool IsRefreshEnabled()
        {
            return navigationBar1.SelectedPane != null;
        }

        public void AddDataSources(DatabaseInfo[] dbInfos)
        {
            // Each AddDataSource runs on the UI thread through Invoke, so panes are created one at
            // a time on that thread, in list order.
            foreach (var item in dbInfos)
            {
                Invoke((MethodInvoker)(() => AddDataSource(item)));
            }
        }

        public DatabaseInfo[] GetDataSources()
        {
            var dbInfos = new List<DatabaseInfo>();
            foreach (NavigationPane pane in navigationBar1.Panes)
            {
                // Panes without a tree are skipped. The array follows pane order, which is the
                // order restored on the next load.
                if (pane.Controls.Count > 0 && pane.Controls[0].Controls.Count > 0 && pane.Controls[0].Controls[0] is DbBrowserControlTree)
                    dbInfos.Add(((DbBrowserControlTree)pane.Controls[0].Controls[0]).TreeDbInfo);
            }
            return dbInfos.ToArray();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the designer placeholder texts with localized ones after the base strings
            // are set.
            this.navigationBar1.Text = Localizable.Controls.DbBrowserControl_navigationBar1_Text;
            this.Toolbar.Text = Localizable.Controls.DbBrowserControl_toolBarBrowser_Text;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer added container-owned components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code from Windows Form Designer

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.navigationBar1 = new Selmerel.IDE.SelmerelNavigationBar();
            this.Toolbar = new Selmerel.IDE.SelmerelToolbar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // navigationBar1
            // 
            this.navigationBar1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBar1.Location = new System.Drawing.Point(0, 23);
            this.navigationBar1.Name = "navigationBar1";
            this.navigationBar1.Size = new System.Drawing.Size(380, 474);
            this.navigationBar1.TabIndex = 0;
            this.navigationBar1.Text = "navigationBar1";
            // 
            // Toolbar
            // 
            this.Toolbar.BackColor = System.Drawing.SystemColors.Window;
            this.Toolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.Toolbar.Location = new System.Drawing.Point(0, 0);
            this.Toolbar.Name = "Toolbar";
            this.Toolbar.Size = new System.Drawing.Size(380, 23);
            this.Toolbar.TabIndex = 1;
            this.Toolbar.Text = "toolBar1";
            // 
            // DbBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBar1);
            this.Controls.Add(this.Toolbar);
            this.helpProvider.SetHelpKeyword(this, "Overview_of_the_Database_Browser.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "DbBrowserControl";
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(380, 497);
            this.Controls.SetChildIndex(this.Toolbar, 0);
            this.Controls.SetChildIndex(this.navigationBar1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Designer container for components that are released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts the connection panes. Both the selected pane and the pane order drive the other
        /// members.
        /// </summary>
        private SelmerelNavigationBar navigationBar1;
    }
}
