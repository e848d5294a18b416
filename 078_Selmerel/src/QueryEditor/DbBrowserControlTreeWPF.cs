/*
 * A WPF tree for browsing a database connection. It builds top-level database nodes from
 * TreeDbInfo, fills or refreshes nodes lazily as they expand, and starts copy drag-and-drop of a
 * node's database info or table list. Refresh runs either synchronously or as an async path that
 * can run on a thread-pool thread, in which case changes to the tree are marshalled to the UI
 * thread through the Dispatcher. Selection properties cast SelectedNode to a node type, and table
 * lookups either walk ParentNode links upward or recurse down TreeItems, refreshing nodes along
 * the way. EntityNodeCollection is shared state that is replaced whenever virtual entity nodes are
 * selected or appear after a refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Specialized;
using System.ComponentModel;
using Selmerel.AnalyticsWorkbench;
using Selmerel.BaseControls.ImageList;

namespace Selmerel.QueryEditor
{
    public class DbBrowserControlTreeWPF : TreeViewBaseWPF, IDbBrowserControlTreeWPF, IDataSourceTree
    {
        public bool HasSchemaDimension = true;

        /// <summary>
        /// AddHandler lets the Expanded and Selected routed events bubbling up from any
        /// TreeViewItem reach this tree. Binding ItemsSource to TreeItems makes later Clear and Add
        /// calls on TreeItems show up directly in the view.
        /// </summary>
        public DbBrowserControlTreeWPF()
        {
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(DbObjectTree_BeforeExpand));
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(DbObjectTree_AfterSelect));
            TreeViewNodeSorter = new NodeSorter();
            ItemsSource = TreeItems;
            BeforeRenameEdit += DbObjectTree_BeforeLabelEdit;
            AfterRenameEdit += DbObjectTree_AfterLabelEdit;
            KeyDown += DbObjectTree_KeyDown;
            MouseMove += DbBrowserTree_ItemDrag;
        }

        /// <summary>
        /// Hidden from the designer and its serialization. This is the connection the refresh
        /// methods build the tree from, and the fallback that DbInfo returns.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo TreeDbInfo { get; set; }

        public bool AutoConnectFailed { get; set; }

        public bool IsTreeEmpty { get { return TreeItems.Count == 0; } }

        private void DbBrowserTree_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// Runs on every mouse move but acts only while the left button is down over an item, and
        /// never while the start page is the selected document. It selects the item under the mouse
        /// first, so the drag payload and SelectedNode refer to the same node.
        /// </summary>
        private void DbBrowserTree_ItemDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var childitem = TreeViewItemFromChild(e.OriginalSource as UIElement);
            var selectedNode = childitem;

            if (selectedNode == null)
            {
                return;
            }

            if (IdeManager.Instance.SelectedDocument is DocumentWindowStartPageWPF)
            {
                return;
            }

            UpdateSelectedNode((TreeViewNodeViewModel)selectedNode.DataContext);

            // A database node carries its own connection info as drag data. Any other node is
            // turned into a table list by FillTableList and handed to AnalyticsDragDropHelper.
            if (selectedNode?.DataContext is DatabaseNode node)
            {
                DragDrop.DoDragDrop(selectedNode, node.GetSelectedNodeDbInfo(), DragDropEffects.Copy);
            }
            else
            {
                var helper = new AnalyticsDragDropHelper(this);
                helper.Perform(FillTableList(selectedNode?.DataContext as BaseNode), DragDropEffects.Copy);
            }
        }

        private void UpdateSelectedNode(TreeViewNodeViewModel node)
        {
            if (node is null)
            {
                return;
            }

            node.IsSelected = true;
        }

        /// <summary>
        /// Builds the drag payload: one table for a TableNode, and all tables of the connection for
        /// a tables, schema or database node. Any other node gets a list with only DbInfo set and
        /// no tables. Any exception, including one from a null node, is shown to the user and a
        /// fresh empty list is returned, so the helper is still called.
        /// </summary>
        private DatabaseTableInfoList FillTableList(BaseNode node)
        {
            try
            {
                var list = new DatabaseTableInfoList { DbInfo = node.GetSelectedNodeDbInfo() };

                if (node is TableNode tableNode)
                {
                    list.Add(tableNode.TableInfo);
                }
                else if (node is TablesNode or TableSchemaNode or DatabaseNode)
                {
                    AddTablesToList(list, node);
                }

                return list;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
                return new DatabaseTableInfoList();
            }
        }

        /// <summary>
        /// The tables come from list.DbInfo alone, and the node argument is not read. So what gets
        /// listed depends only on the connection info of the dragged node, limited to objects of
        /// type Table.
        /// </summary>
        private void AddTablesToList(DatabaseTableInfoList list, BaseNode node)
        {
            var provider = list.DbInfo.GetProvider();
            var tables = provider.GetTableObjects(list.DbInfo, TableObjectTypes.Table);
            list.AddRange(tables);
        }

        /// <summary>
        /// Enter starts a rename only on editable nodes. F2 sets IsEditing on any selected node
        /// without checking AllowsEdit. Space toggles expansion, but only for a BaseNode that
        /// allows editing.
        /// </summary>
        private void DbObjectTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode != null)
            {
                switch (e.Key)
                {
                    case Key.Enter:
                        if (SelectedNode is BaseNode node && node.AllowsEdit)
                        {
                            SelectedNode.IsEditing = true;
                        }
                        break;
                    case Key.F2:
                        SelectedNode.IsEditing = true;
                        break;
                    case Key.Space:
                        if (SelectedNode is BaseNode && ((BaseNode)SelectedNode).AllowsEdit)
                        {
                            SelectedNode.IsExpanded = !SelectedNode.IsExpanded;
                        }
                        break;
                }
            }
        }

        private void SetImages()
        {
            ImageList = CreateImageList();
        }

        /// <summary>
        /// Hands the finished rename to the node itself. Nodes that are not BaseNode are ignored.
        /// </summary>
        private void DbObjectTree_AfterLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.Node is BaseNode node)
            {
                node.HandleAfterEdit(e);
            }
        }

        /// <summary>
        /// Cancels the rename for anything that is not an editable BaseNode. Otherwise the node
        /// prepares the edit itself.
        /// </summary>
        private void DbObjectTree_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.Node is BaseNode node && node.AllowsEdit)
            {
                node.HandleBeforeEdit(e);
                return;
            }

            e.CancelEdit = true;
        }

        /// <summary>
        /// Shows a popup menu
        /// </summary>
        /// <param name="node">The node the popup menu applies to.</param>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            // The menu name comes from the node's view model. A null item, a node that is not a
            // BaseNode, or an empty menu name means no menu is shown.
            string popupMenuName = null;
            var dataContext = node?.DataContext as BaseNode;

            if (dataContext != null)
            {
                popupMenuName = dataContext.PopupMenuName;
            }

            if (string.IsNullOrEmpty(popupMenuName))
            {
                return;
            }

            var builder = new QueryEditorPopupMenuBuilder();
            var popupMenu = builder.GetPopupMenuBase(popupMenuName);
            popupMenu?.Show(this);
        }

        /// <summary>
        /// Expanding a node may query the database, so the wait cursor is shown during
        /// RefreshIfNeeded. The finally block sets the override back to the main window's cursor
        /// even when the refresh throws.
        /// </summary>
        private void DbObjectTree_BeforeExpand(object sender, RoutedEventArgs e)
        {
            var node = (e.OriginalSource as TreeViewItem)?.DataContext as TreeViewNodeViewModel;
            if (node is null)
            {
                return;
            }

            var previousCursor = Application.Current.MainWindow.Cursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                RefreshIfNeeded(node);
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        /// <summary>
        /// Selecting a virtual entity node stores all of its siblings, taken from the parent's
        /// TreeItems, as EntityNodeCollection.
        /// </summary>
        private void DbObjectTree_AfterSelect(object sender, RoutedEventArgs e)
        {
            if (SelectedNode is VirtualEntityNode)
                EntityNodeCollection = SelectedNode.ParentNode.TreeItems.ToList();
        }

        /// <summary>
        /// A ServerNode refills itself from TreeDbInfo, and any other BaseNode refreshes itself;
        /// both happen only when NeedsRefresh is set. After a BaseNode refresh, if at least one
        /// child is a VirtualEntityNode, the whole child list replaces EntityNodeCollection.
        /// </summary>
        private void RefreshIfNeeded(TreeViewNodeViewModel treeNode)
        {
            if (treeNode is ServerNode node && node.NeedsRefresh)
            {
                node.Fill(TreeDbInfo);
            }
            else if (treeNode is BaseNode node1 && node1.NeedsRefresh)
            {
                node1.Refresh();
                if (node1.TreeItems.OfType<VirtualEntityNode>().ToList().Count > 0)
                    EntityNodeCollection = node1.TreeItems.ToList();
            }
        }

        /// <summary>
        /// Returns null whenever TreeDbInfo is unset, even for a BaseNode. In that case DbInfo
        /// falls back to TreeDbInfo, which is null as well.
        /// </summary>
        public DatabaseInfo GetDbInfoForNode(TreeViewNodeViewModel node)
        {
            if (node is BaseNode baseNode && TreeDbInfo != null)
            {
                return baseNode.GetSelectedNodeDbInfo();
            }

            return null;
        }

        /// <summary>
        /// If the tree is empty and dbInfo is given, the tree is first built from
        /// XmlConverter.CloneObject(dbInfo) through the private overload, which skips the
        /// connection test. The top-level nodes are then searched in order, and the first match is
        /// returned.
        /// </summary>
        public async Task<TreeViewNodeViewModel> GetNodeForTableInfo(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            if (IsTreeEmpty && dbInfo is not null)
            {
                await RefreshViewAsync(XmlConverter.CloneObject<DatabaseInfo>(dbInfo));
            }

            foreach (var node in TreeItems)
            {
                var result = await GetNodeForTableInfo(node, dbInfo, tableInfo);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// A depth-first search. A database node whose GetDetail(true) differs from dbInfo's is
        /// skipped along with its whole subtree. A TableNode matches on Name and Schema. Any other
        /// node is refreshed if needed and its children are searched, so a search can query the
        /// database. Example: looking for dbo.Orders skips database B if its detail differs,
        /// refreshes A's folders and returns the TableNode named Orders in schema dbo.
        /// </summary>
        private async Task<TreeViewNodeViewModel> GetNodeForTableInfo(TreeViewNodeViewModel node, DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            if (node is DatabaseNode && GetDbInfoForNode(node).GetDetail(true) != dbInfo.GetDetail(true))
            {
                return null;
            }

            if (node is TableNode tableNode)
            {
                if (tableNode.TableInfo.Name == tableInfo.Name && tableInfo.Schema == tableNode.TableInfo.Schema)
                {
                    return tableNode;
                }

                return null;
            }

            RefreshIfNeeded(node);

            foreach (var child in node.TreeItems)
            {
                var result = await GetNodeForTableInfo(child, dbInfo, tableInfo);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up ParentNode links until a TableNode is found, so a column or index node resolves
        /// to its table. Returns null when the root is reached without finding one.
        /// </summary>
        private TableInfo GetTableInfoForNode(TreeViewNodeViewModel node)
        {
            if (node is TableNode tableNode)
            {
                return tableNode.TableInfo;
            }

            if (node.ParentNode is not null)
            {
                return GetTableInfoForNode(node.ParentNode);
            }

            return null;
        }

        /// <summary>
        /// Same upward walk as GetTableInfoForNode, but returns the table's Table object instead.
        /// </summary>
        public Table GetTableForNode(TreeViewNodeViewModel node)
        {
            if (node is TableNode tableNode)
            {
                return tableNode.Table;
            }

            if (node.ParentNode is not null)
            {
                return GetTableForNode(node.ParentNode);
            }

            return null;
        }

        /// <summary>
        /// Same walk, returning the node itself. RefreshSelectedTable uses it so that refreshing
        /// from a column or index refreshes the whole table node.
        /// </summary>
        private TableNode GetTableNode(TreeViewNodeViewModel node)
        {
            if (node is TableNode tableNode)
            {
                return tableNode;
            }

            if (node.ParentNode is not null)
            {
                return GetTableNode(node.ParentNode);
            }

            return null;
        }

        /// <summary>
        /// VirtualEntity reuses the table icon, and VirtualEntityWarning has its own icon.
        /// </summary>
        private ImageListWPF CreateImageList()
        {
            return new ImageListWPF
            {
                Images =
                {
                    {"Column", IconManager.GetImage("ColumnIcon") },
                    {"Database", IconManager.GetImage("Database16") },
                    {"Table", IconManager.GetImage("DatabaseTableIcon") },
                    {"Server", IconManager.GetImage("ServerIcon")},
                    {"Folder", IconManager.GetImage("FolderIcon")},
                    {"PK", IconManager.GetImage("PK")},
                    {"FK", IconManager.GetImage("FK")},
                    {"Index", IconManager.GetImage("IndexIcon")},
                    {"VirtualEntity", IconManager.GetImage("DatabaseTableIcon")},
                    {"VirtualEntityWarning", IconManager.GetImage("VirtualEntityWarning")}
                }
            };
        }

        public delegate void NodesHeightChanged(int height);
        public event NodesHeightChanged RaiseEventHeightChanged;

        #region Refresh View

        /// <summary>
        /// Builds the tree only when TreeDbInfo is set, passes IsValid for the provider's
        /// NeedsDatabaseForConnection requirement, and opens a test connection. Otherwise the
        /// existing tree is left as it is. Connection errors reach the user only when
        /// isRefreshFromToolbar is true.
        /// </summary>
        public void RefreshView(bool isRefreshFromToolbar = false)
        {
            if (TreeDbInfo is not null && TreeDbInfo.IsValid(TreeDbInfo.GetProvider().NeedsDatabaseForConnection)
                                       && TestConnection(TreeDbInfo, isRefreshFromToolbar))
            {
                RefreshView(TreeDbInfo);
            }
        }

        /// <summary>
        /// Same checks as RefreshView, but the condition is split so that the test connection and
        /// the database listing can be awaited. TestConnectionAsync runs only for a valid
        /// TreeDbInfo.
        /// </summary>
        public async Task RefreshViewAsync(bool isRefreshFromToolbar = false)
        {
            var isConnectionAvailable = TreeDbInfo != null && TreeDbInfo.IsValid(TreeDbInfo.GetProvider().NeedsDatabaseForConnection);
            if (isConnectionAvailable)
            {
                isConnectionAvailable = await TestConnectionAsync(TreeDbInfo, isRefreshFromToolbar);
            }

            if (isConnectionAvailable)
            {
                await RefreshViewAsync(TreeDbInfo);
            }
        }

        /// <summary>
        /// True when credentials still have to be asked for. Never for the two providers listed;
        /// for the rest, only when Windows authentication is off and the user or password is empty.
        /// A null TreeDbInfo throws.
        /// </summary>
        public bool CheckTreeDbInfoCredentials()
        {
            if (TreeDbInfo.DataProvider == DataProviderType.ASTERADYNAMICS || TreeDbInfo.DataProvider == DataProviderType.Email)
            {
                return false;
            }

            return !TreeDbInfo.UseWindowsAuthentication && (string.IsNullOrEmpty(TreeDbInfo.User) || string.IsNullOrEmpty(TreeDbInfo.Password));
        }

        /// <summary>
        /// For the cloud provider, fills in a missing access token and clears user and password
        /// before connecting; these changes stay on the passed DatabaseInfo. Success means a
        /// connection opened and was disposed at the end of the try block. Only DbProviderException
        /// becomes false; other exceptions propagate.
        /// </summary>
        private bool TestConnection(DatabaseInfo dbInfo, bool isRefreshFromToolbar = false)
        {
            try
            {
                if (dbInfo.DataProvider == DataProviderType.CLOUDSOURCE)
                {
                    if (string.IsNullOrWhiteSpace(dbInfo.AccessToken))
                    {
                        dbInfo.AccessToken = Core.Server.ServiceTokenGenerator.GenerateToken();
                    }

                    dbInfo.User = null;
                    dbInfo.Password = null;
                }

                using var conn = dbInfo.CreateAndOpenConnection();
            }
            catch (DbProviderException ex)
            {
                ShowExceptionOnFailedToConnectIfNeeded(ex);
                return false;
            }

            return true;

            // The error box is limited to toolbar refreshes, so automatic refreshes fail without a
            // message.
            void ShowExceptionOnFailedToConnectIfNeeded(DbProviderException ex)
            {
                if (isRefreshFromToolbar)
                {
                    InfoBoxWPF.ShowError(ex);
                }
            }
        }

        private async Task<bool> TestConnectionAsync(DatabaseInfo dbInfo, bool isRefreshFromToolbar = false)
        {
            // Runs the same synchronous test through AsyncHelpers.Start with the same toolbar
            // flag.
            return await AsyncHelpers.Start(() => TestConnection(dbInfo, isRefreshFromToolbar));
        }

        private async Task RefreshViewAsync(DatabaseInfo dbInfo)
        {
            // SetImages sets a property of the control, so it goes through Dispatcher.Invoke. The
            // image list is set even when dbInfo is null.
            Dispatcher.Invoke(SetImages);

            if (dbInfo is null)
            {
                return;
            }

            await BuildTreeAsync(dbInfo);
        }

        private async Task BuildTreeAsync(DatabaseInfo dbInfo)
        {
            // Provider errors during the build are only logged through JaldaLinContext.Logger when
            // a logger is set; they are not shown to the user.
            try
            {
                await AddDbNode(dbInfo);
            }
            catch (DbProviderException ex)
            {
                JaldaLinContext.Logger?.Log(ex.Message);
            }
        }

        private async Task AddDbNode(DatabaseInfo dbInfo)
        {
            // The database list is fetched with await. The tree is then filled through
            // Dispatcher.Invoke with a typed delegate, because TreeItems is bound to the view.
            if (dbInfo.GetProvider().SupportsDatabaseList)
            {
                var databases = await GetDatabasesAsync(dbInfo);
                Dispatcher.Invoke(new FillDatabaseDelegate(FillDatabaseList), databases);
            }
            else
            {
                Dispatcher.Invoke(new FillNodeThatDoesNotSupportDatabaseListDelegate(FillNodeThatDoesNotSupportDatabaseList), dbInfo);
            }
        }

        /// <summary>
        /// Replaces the tree with a single DatabaseNode. The OracleOci and SqlServer branches read
        /// the DbInfo property, which is the selected node's info or TreeDbInfo, rather than the
        /// argument. Example: SqlServer with NetService set shows NetService; with it empty, it
        /// shows dbInfo.Database.
        /// </summary>
        private void FillNodeThatDoesNotSupportDatabaseList(DatabaseInfo dbInfo)
        {
            TreeItems.Clear();
            var text = dbInfo.Database;
            if (DbInfo.DataProvider == DataProviderType.OracleOci)
            {
                if (DbInfo.OdbcConnectionInfoType == OdbcConnectionInfoType.UdlString)
                {
                    // With a UDL string the label is the driver's provider name, which requires
                    // opening a connection here.
                    using var conn = DbInfo.CreateAndOpenConnection();
                    text = DbInfo.GetProvider().GetDriverAttributes(DbInfo, conn).ProviderName;
                }
                else
                    text = DbInfo.OdbcDataSource;
            }
            else if (DbInfo.DataProvider == DataProviderType.SqlServer)
            {
                if (!string.IsNullOrEmpty(DbInfo.NetService))
                    text = DbInfo.NetService;
            }
            else if (dbInfo.DataProvider is DataProviderType.Oledb or DataProviderType.ODBC or DataProviderType.NetDataAccess)
            {
                // OLE DB, ODBC and .NET data access show the enum description of the provider
                // instead of a database name.
                text = EnumProcessor.GetDescription(typeof(DataProviderType), dbInfo.DataProvider);
            }
            else if (dbInfo.DataProvider == DataProviderType.CLOUDSOURCE)
            {
                text = dbInfo.FilePath;
            }

            var databaseNode = new DatabaseNode(text, this)
            {
                ImageKey = Selmerel.Localization.Localizable.Strings.Database
            };

            // The node is added before Fill, so it is already part of the tree when it loads its
            // children.
            TreeItems.Add(databaseNode);

            databaseNode.Fill(dbInfo);
        }

        /// <summary>
        /// Synchronous counterpart of the async overload. It must run on the UI thread, since it
        /// sets images and changes TreeItems directly.
        /// </summary>
        private void RefreshView(DatabaseInfo dbInfo)
        {
            SetImages();

            if (dbInfo is null)
            {
                return;
            }

            BuildTree(dbInfo);
        }

        private void BuildTree(DatabaseInfo dbInfo)
        {
            try
            {
                var provider = dbInfo.GetProvider();

                // Cleared before fetching, so if GetDatabases throws a provider error the tree
                // stays empty and the error is only logged.
                TreeItems.Clear();

                if (provider.SupportsDatabaseList)
                {
                    FillDatabaseList(GetDatabases(dbInfo));
                }
                else
                {
                    FillNodeThatDoesNotSupportDatabaseList(dbInfo);
                }
            }
            catch (DbProviderException ex)
            {
                JaldaLinContext.Logger?.Log(ex.Message);
            }
        }

        private delegate void FillDatabaseDelegate(StringCollection datbases);

        private delegate void FillNodeThatDoesNotSupportDatabaseListDelegate(DatabaseInfo dbInfo);

        /// <summary>
        /// Adds one DatabaseNode per name. A provider error while adding keeps the nodes added so
        /// far and shows the error.
        /// </summary>
        private void FillDatabaseList(StringCollection databases)
        {
            TreeItems.Clear();

            try
            {
                foreach (string db in databases)
                {
                    TreeItems.Add(new DatabaseNode(db, this));
                }
            }
            catch (DbProviderException e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            var provider = dbInfo.GetProvider();
            return provider.GetDatabases(dbInfo);
        }

        private async Task<StringCollection> GetDatabasesAsync(DatabaseInfo dbInfo)
        {
            return await AsyncHelpers.Start(() => GetDatabases(dbInfo));
        }
        #endregion

        #region Current Node
        public void DeleteSelectedNode()
        {
            // Removal is left to the node itself, and nothing happens when there is no selection.
            SelectedNode?.Remove();
        }

        public void RefreshSelectedTable()
        {
            if (SelectedNode is null)
            {
                return;
            }

            var node = GetTableNode(SelectedNode);
            node?.Refresh();
        }

        /// <summary>
        /// The selected node's info, or TreeDbInfo when nothing is selected, the node is not a
        /// BaseNode, or TreeDbInfo is unset.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get
            {
                var dbInfo = GetDbInfoForNode(SelectedNode);
                return dbInfo == null ? TreeDbInfo : dbInfo;
            }
        }

        /// <summary>
        /// Table info from either a selected table or a selected column. Null for any other node.
        /// </summary>
        public TableInfo SelectedTable => (SelectedNode as TableNode)?.TableInfo ?? (SelectedNode as ColumnNode)?.TableInfo;

        public EntityCacheInfo SelectedCacheInfo
        {
            get
            {
                if (SelectedNode is not VirtualEntityNode entityNode)
                {
                    return null;
                }

                return entityNode.CacheInfo;
            }
        }

        public Core.Index SelectedIndex
        {
            get
            {
                if (SelectedNode is not IndexNode index)
                {
                    return null;
                }

                return index.IndexObject;
            }
        }

        public ForeignKey SelectedForeignKey
        {
            get
            {
                if (SelectedNode is not ForeignKeyNode fk)
                {
                    return null;
                }

                return fk.ForeignKey;
            }
        }

        public TableColumn SelectedColumn => (SelectedNode as ColumnNode)?.Column;

        public TableInfo SelectedView => (SelectedNode as ViewNode)?.TableInfo;

        /// <summary>
        /// Unlike SelectedTable, this walks up from any child node, such as an index or key, to its
        /// table.
        /// </summary>
        public Table SelectedTableStructure
        {
            get
            {
                if (SelectedNode == null)
                {
                    return null;
                }

                return GetTableForNode(SelectedNode);
            }
        }

        /// <summary>
        /// Written only by the selection and refresh handlers. It stays null until a virtual entity
        /// node is seen and is never cleared afterwards.
        /// </summary>
        public List<TreeViewNodeViewModel> EntityNodeCollection { get; private set; }


        #endregion

        /// <summary>
        /// Ignores infoList and returns an already completed task.
        /// </summary>
        public Task RefreshViewAsync(IDictionary<string, FtpConnectInfo> infoList)
        {
            return Task.CompletedTask;
        }
        public async Task RefreshAsync(bool isRefreshFromToolbar = false)
        {
            // Runs the whole refresh on a thread-pool thread, which is why the async path marshals
            // its tree changes through the Dispatcher.
            await Task.Run(() => RefreshViewAsync(isRefreshFromToolbar));
        }

        /// <summary>
        /// Explicit interface implementation that exposes the base tree's SelectedNode.
        /// </summary>
        TreeViewNodeViewModel IDbBrowserControlTreeWPF.SelectedNode => SelectedNode;
    }
}
