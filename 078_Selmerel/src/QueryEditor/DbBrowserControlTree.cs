using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Tree of database objects for one connection. Nodes build their children lazily on first
	/// expand, so the tree only holds what the user has opened or what a lookup had to walk
	/// through.
	/// </summary>
	public class DbBrowserControlTree : TreeViewBase, Selmerel.BaseControls.IDE.IDbBrowserControl, Selmerel.BaseControls.IDE.IDbBrowserControlTree
	{
		#region Fields

		/// <summary>
		/// Child collection of the last virtual entity node that was selected or refreshed. Stays
		/// null until one of those happens.
		/// </summary>
		private TreeNodeCollection _entityNodesCollection;
		private IContainer components;
		public bool HasSchemaDimension = true;
		#endregion

		#region Constructors

		public DbBrowserControlTree()
		{
			InitializeComponent();

			// Check if this is running in runtime mode
			if (DesignMode)
				return;
			ShowNodeToolTips = true;
			BeforeExpand += DbObjectTree_BeforeExpand;
			AfterSelect += DbObjectTree_AfterSelect;

			// Sort table nodes under Tables node
			TreeViewNodeSorter = new NodeSorter();

			// Set tree events
			BeforeLabelEdit += DbObjectTree_BeforeLabelEdit;
			// Label edits are cancelled unless the node is a BaseNode whose AllowsEdit is set.
			AfterLabelEdit += DbObjectTree_AfterLabelEdit;
			KeyDown += DbObjectTree_KeyDown;
			// A drag carries the connection info when the item is a DatabaseNode and a table list
			// for every other node.
			ItemDrag += DbBrowserTree_ItemDrag;
		}
		#endregion

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo TreeDbInfo { get; set; }

		public bool AutoConnectFailed { get; set; }

		public bool IsTreeEmpty => Nodes.Count == 0;

		#endregion

		#region Public Methods

		/// <summary>
		/// Deletes the selected node
		/// </summary>
		public void DeleteSelectedNode()
		{
			if (SelectedNode == null) 
				return;

			SelectedNode.Remove();
		}

		/// <summary>
		/// Refreshes the selected table's schema
		/// </summary>
		public void RefreshSelectedTable()
		{
			if (SelectedNode == null)
				return;

			TableNode table = GetTableNode(SelectedNode);
			if (table == null)
				return;

			table.Refresh();
		}
		#endregion

		#region Drag&Drop Event Handlers

		private void DbBrowserTree_DragEnter(object sender, DragEventArgs e)
		{
			// Drops onto the tree are always treated as a copy. Nothing is ever moved out of the
			// target.
			e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// Initiates Drag-Drop operation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DbBrowserTree_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (e.Item is DatabaseNode)
			{
				DoDragDrop((e.Item as DatabaseNode).GetSelectedNodeDbInfo(), DragDropEffects.Copy);
				return;
			}
			// A node that is not a BaseNode passes null here. FillTableList then throws, shows the
			// error and returns an empty list.
			DoDragDrop(FillTableList(e.Item as BaseNode), DragDropEffects.Copy);
		}

		/// <summary>
		/// Fills <see cref="DatabaseTableInfoList"/> based on node that is being drag-dropped
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private DatabaseTableInfoList FillTableList(BaseNode node)
		{
			try
			{
				var tableList = new DatabaseTableInfoList()
				{
					DbInfo = node.GetSelectedNodeDbInfo()
				};

				// Single table: only that table goes into the list. For a tables folder, schema or
				// database node, the provider supplies the tables. Any other node gives a list
				// with DbInfo set but no tables.
				TableNode tableNode = node as TableNode;
				if (tableNode != null)
					tableList.Add(tableNode.TableInfo);
				else if (node is TablesNode || node is TableSchemaNode || node is DatabaseNode)
				{
					AddTablesToList(tableList, node);
				}
					
				return tableList;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
				return new DatabaseTableInfoList();
			}
		}

		/// <summary>
		/// Adds child tables to the provided <see cref="DatabaseTableInfoList"/>
		/// </summary>
		/// <param name="list"></param>
		/// <param name="node"></param>
		private void AddTablesToList(DatabaseTableInfoList list, BaseNode node)
		{
			// The list is built from the connection in list.DbInfo, not from the node's child
			// nodes. Because of that, nodes that were never expanded still contribute their
			// tables.
			var tables = list.DbInfo.GetProvider().GetTableObjects(list.DbInfo, TableObjectTypes.Table);
			list.AddRange(tables);
		}
		#endregion

		#region Event Handlers

		private void DbObjectTree_KeyDown(object sender, KeyEventArgs e)
		{
			if (SelectedNode == null)
				return;
			switch (e.KeyCode)
			{
				case Keys.Return:
					if (SelectedNode is BaseNode && ((BaseNode)SelectedNode).AllowsEdit)
						BeginEdit();
					break;
				case Keys.F2:
					// F2 starts the edit without checking AllowsEdit. BeforeLabelEdit still
					// cancels the edit if the node may not be edited.
					BeginEdit();
					break;
				case Keys.Space:
					if (SelectedNode is BaseNode && ((BaseNode)SelectedNode).AllowsEdit)
						SelectedNode.Toggle();
					break;
			}
		}

		private void SetImages()
		{
			ImageList = CreateImageList();
			ImageKey = Strings.Server;
			SelectedImageKey = Strings.Server;
		}

		private void DbObjectTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Node is BaseNode)
				((BaseNode)e.Node).HandleAfterEdit(e);
		}

		private void DbObjectTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Node is BaseNode && ((BaseNode)e.Node).AllowsEdit)
				((BaseNode)e.Node).HandleBeforeEdit(e);
			else
				e.CancelEdit = true;
		}

		/// <summary>
		/// Nodes without a popup menu name show nothing. The name must match a menu registered with
		/// the IDE bar manager.
		/// </summary>
		protected override void ShowPopupMenu(TreeNode node)
		{
			string popupMenuName = null;
			if (node is BaseNode)
			{
				popupMenuName = ((BaseNode)node).PopupMenuName;
			}

			if (string.IsNullOrEmpty(popupMenuName))
			{
				return;
			}

			((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[popupMenuName]).Show(this);
		}

		/// <summary>
		/// Builds child nodes if the currently selected node requires refresh
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DbObjectTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// No cursor change and no refresh happen while the tree is not hosted on a form.
			// Children can then still be unbuilt when the node expands.
			var form = FindForm();

			if (form == null)
				return;

			Cursor previousCursor = form.Cursor;
			try
			{
				form.Cursor = Cursors.WaitCursor;
				TreeNode node = e.Node;

				RefreshIfNeeded(node);
			}
			finally
			{
				// The cursor is restored even if a refresh throws.
				form.Cursor = previousCursor;
			}
		}

		private void DbObjectTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// A VirtualEntityNode is assumed to always have a parent node, since its siblings come
			// from Parent.Nodes.
			if (e.Node is VirtualEntityNode)
				_entityNodesCollection = e.Node.Parent.Nodes;
		}

		private void RefreshIfNeeded(TreeNode treeNode)
		{
			// Server nodes fill from the tree-wide TreeDbInfo. Every other node refreshes from its
			// own context.
			ServerNode serverNode = treeNode as ServerNode;
			if (serverNode != null && serverNode.NeedsRefresh)
			{
				serverNode.Fill(TreeDbInfo);
				return;
			}

			BaseNode node = treeNode as BaseNode;
			if (node != null && node.NeedsRefresh)
			{
				node.Refresh();
				if (node.Nodes.OfType<VirtualEntityNode>().ToList().Count > 0)
					_entityNodesCollection = node.Nodes;
			}
		}

		/// <summary>
		/// Returns <see cref="DatabaseInfo"/> object for the specified node
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public DatabaseInfo GetDbInfoForNode(TreeNode node)
		{
			BaseNode currentNode = node as BaseNode;

			// Returns null while TreeDbInfo is unset, even when the node could resolve its own
			// info.
			if (currentNode != null && TreeDbInfo != null)
			{
				return currentNode.GetSelectedNodeDbInfo();
			}

			return null;
		}

		/// <summary>
		/// Finds tree node corresponding to the specified <paramref name="tableInfo"/> object
		/// </summary>
		/// <param name="dbInfo"></param>
		/// <param name="tableInfo"></param>
		/// <returns></returns>
		public async Task<TreeNode> GetNodeForTableInfo(DatabaseInfo dbInfo, TableInfo tableInfo)
		{
			// An empty tree is built first, from a copy of dbInfo so the caller's object is left
			// unchanged. A tree that already has nodes is never rebuilt here.
			if (IsTreeEmpty && dbInfo != null)
			{
				await RefreshViewAsync(XmlConverter.CloneObject<DatabaseInfo>(dbInfo));
			}

			// TopNode is the first visible node. Walking back through PrevNode and Parent makes the
			// search start at the first root, and as a side effect scrolls the tree to the top.
			while (TopNode != null && (TopNode.PrevNode ?? TopNode.Parent) != null)
			{
				TopNode = TopNode.PrevNode ?? TopNode.Parent;
			}

			TreeNode currentNode = TopNode;
			while (currentNode != null)
			{
				TreeNode tableNode = await GetNodeForTableInfo(currentNode, dbInfo, tableInfo);
				if (tableNode != null)
				{
					return tableNode;
				}

				currentNode = currentNode.NextNode;
			}

			return null;
		}

		/// <summary>
		/// Finds <see cref="TreeNode"/> of type <see cref="TableNode"/> having same name and schema as that of the specified <see cref="TableInfo"/> 
		/// object
		/// </summary>
		/// <param name="node"></param>
		/// <param name="dbInfo"></param>
		/// <param name="tableInfo"></param>
		/// <returns></returns>
		private async Task<TreeNode> GetNodeForTableInfo(TreeNode node, DatabaseInfo dbInfo, TableInfo tableInfo)
		{
			//Database name is compared under each DatabaseNode to match that of specified DatabaseInfo object
			if (node is DatabaseNode &&
			    ((DatabaseNode)node).GetSelectedNodeDbInfo()
				    .GetDetail(true) != dbInfo.GetDetail(true))
			{
				return null;
			}

			TableNode tableNode = (node as TableNode);
			if (tableNode != null && tableNode.TableInfo.Name == tableInfo.Name
			    && tableInfo.Schema == tableNode.TableInfo.Schema)
			{
				return tableNode;
			}
			else if (tableNode != null)
			{
				return null;
			}

			// Fills unexpanded branches before descending. A search can therefore load many
			// schemas from the database.
			RefreshIfNeeded(node);

			foreach (TreeNode child in node.Nodes)
			{
				TreeNode tableNode2 = await GetNodeForTableInfo(child, dbInfo, tableInfo);
				if (tableNode2 != null)
				{
					return tableNode2;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks up through the parents, so a column, key or index node resolves to the table that
		/// contains it.
		/// </summary>
		private TableInfo GetTableInfoForNode(TreeNode node)
		{
			if (node is TableNode)
				return ((TableNode)node).TableInfo;
			else if (node.Parent != null)
				return GetTableInfoForNode(node.Parent);
			else
				return null;
		}

		/// <summary>
		/// Finds <see cref="Table"/> object for the specified node
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public Table GetTableForNode(TreeNode node)
		{
			if (node is TableNode)
				return ((TableNode)node).Table;
			else if (node.Parent != null)
				return GetTableForNode(node.Parent);
			else
				return null;
		}

		private TableNode GetTableNode(TreeNode node)
		{
			if (node is TableNode)
				return node as TableNode;
			else if (node.Parent != null)
				return GetTableNode(node.Parent);
			else
				return null;
		}

		private ImageList CreateImageList()
		{
			ImageList imageList = new ImageList();
			// 32-bit depth keeps the icons' alpha channel.
			imageList.ColorDepth = ColorDepth.Depth32Bit;

			// Node image keys must match these names. A key that is missing shows no image.
			imageList.Images.Add("Column", IconManager.GetImage("ColumnIcon"));
			imageList.Images.Add("Database", IconManager.GetImage("Database16"));
			imageList.Images.Add("Table", IconManager.GetImage("TableIcon"));
			imageList.Images.Add("Server", IconManager.GetImage("ServerIcon"));
			imageList.Images.Add("Folder", IconManager.GetImage("FolderIcon"));
			imageList.Images.Add("PK", IconManager.GetImage("PK"));
			imageList.Images.Add("FK", IconManager.GetImage("FK"));
			imageList.Images.Add("Index", IconManager.GetImage("IndexIcon"));
			imageList.Images.Add("VirtualEntity", IconManager.GetImage("VirtualEntity"));
			imageList.Images.Add("VirtualEntityWarning", IconManager.GetImage("VirtualEntityWarning"));

			return imageList;
		}

		/// <summary>
		/// Refresh the tree view using the <see cref="TreeDbInfo"/> property and only if auto-connect is true.
		/// </summary>
		/// <remarks>This means that if the tree was already refreshed, or if TreeDbInfo does not have enough
		/// information, the tree would not be refreshed.</remarks>
		public void RefreshView(bool isRefreshFromToolbar = false)
		{
			if (TreeDbInfo != null && 
				TreeDbInfo.IsValid(TreeDbInfo.GetProvider().NeedsDatabaseForConnection) && 
				TestConnection(TreeDbInfo, isRefreshFromToolbar))
				RefreshView(TreeDbInfo);
		}

        /// <summary>
        /// Refresh the tree view using the <see cref="TreeDbInfo"/> property and only if auto-connect is true.
        /// </summary>
        /// <remarks>This means that if the tree was already refreshed, or if TreeDbInfo does not have enough
        /// information, the tree would not be refreshed.</remarks>
        public async Task RefreshViewAsync(bool isRefreshFromToolbar = false)
        {
	        if (TreeDbInfo != null && 
	            TreeDbInfo.IsValid(TreeDbInfo.GetProvider().NeedsDatabaseForConnection) && 
	            await TestConnectionAsync(TreeDbInfo, isRefreshFromToolbar))
		        await RefreshViewAsync(TreeDbInfo);
        }

        /// <summary>
        /// Tests if connection creation fails
        /// </summary>
        /// <param name="dbInfo"></param>
        private bool TestConnection(DatabaseInfo dbInfo, bool isRefreshFromToolbar = false) 
		{
			try
			{
				// The opened connection is not kept. This call only proves that a connection can
				// be opened.
				using (dbInfo.CreateAndOpenConnection(usage: HostConnectionUsage.DesignTimeConnection))
				{
				}
			}
			catch (DbProviderException e)
			{
				if(isRefreshFromToolbar)
					InfoBox.ShowError(e);
				return false;// Cannot connect, it's not anyhow connected
			}

			return true;
		}
		
		private async Task<bool> TestConnectionAsync(DatabaseInfo dbInfo, bool isRefreshFromToolbar = false)
		{
			// Opening the connection runs on a pool thread so the UI does not block. On a toolbar
			// refresh the error box is raised from that thread.
			return await Task.Run(() => TestConnection(dbInfo, isRefreshFromToolbar));
		}

		private async Task RefreshViewAsync(DatabaseInfo dbInfo)
		{
			// The async path may resume off the UI thread, so control updates are marshalled
			// through Invoke.
			Invoke((MethodInvoker)SetImages);

			if (dbInfo == null)
				return;

			await BuildTreeAsync(dbInfo);
		}

		private async Task BuildTreeAsync(DatabaseInfo dbInfo)
		{
			try
			{
				await AddDbNode(dbInfo);

			}
			catch (DbProviderException e)
			{
				JaldaLinContext.Logger?.Log(e.Message);
			}
			
		}

		private async Task AddDbNode(DatabaseInfo dbInfo)
		{
			if (dbInfo.GetProvider().SupportsDatabaseList)
			{
				// The database list is fetched off the UI thread. Only filling the nodes is done
				// on the UI thread.
				var databases = await GetDatabasesAsync(dbInfo);
				Invoke(new FillDatabaseDelegate(FillDatabaseList), databases);
			}
			else
			{
				Invoke(new FillNodeThatDoesNotSupportDatabaseListDelegate(FillNodeThatDoesNotSupportDatabaseList), dbInfo);
			}
		}

		private delegate void FillDatabaseDelegate(StringCollection datbases);

		private delegate void FillNodeThatDoesNotSupportDatabaseListDelegate(DatabaseInfo dbInfo);

		private void FillNodeThatDoesNotSupportDatabaseList(DatabaseInfo dbInfo)
		{
			Nodes.Clear();
			string name = dbInfo.Database;
			// The DbInfo property is used here, not the dbInfo parameter. It resolves from
			// SelectedNode and falls back to TreeDbInfo.
			if (DbInfo.DataProvider == DataProviderType.ODBC)
			{
				if (DbInfo.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN)
				{
					// A DSN connection has no database name to show, so the driver's provider name
					// is opened and read instead.
					using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
					{
						name = DbInfo
							.GetProvider().GetDriverAttributes(DbInfo, connection).ProviderName;
					}
				}
				else 
				{
					name = DbInfo.OdbcDataSource;
				}
			}
			else if (DbInfo.DataProvider == DataProviderType.Oracle)
			{
				if (!String.IsNullOrEmpty(DbInfo.NetService))
					name = DbInfo.NetService;
			}
			else if (dbInfo.DataProvider == DataProviderType.Teradata 
					|| dbInfo.DataProvider == DataProviderType.ParAccel
					|| dbInfo.DataProvider == DataProviderType.TeradataOdbc)
			{
				name = EnumProcessor.GetDescription(typeof(DataProviderType), dbInfo.DataProvider);
			}
			else if (dbInfo.DataProvider == DataProviderType.QuickBooksOnlineOdbc)
			{
				name = dbInfo.FilePath;
			}

			DatabaseNode node = new DatabaseNode(name);
			node.ImageKey = Strings.Database; 
			node.SelectedImageKey = Strings.Database;
			Nodes.Add(node);

			// This single node is filled right away, unlike database-list nodes, which fill on
			// expand.
			node.Fill(dbInfo);
		}

        /// <summary>
        /// Refresh the view of the <see cref="DbBrowserControlTree"/>
        /// </summary>
        private void RefreshView(DatabaseInfo dbInfo)
		{
			try
			{
				SetImages();

				if (dbInfo == null)
					return;

				BuildTree(dbInfo);
			}
			finally
			{
				// Pairs with the BeginUpdate in BuildTree. When dbInfo is null, EndUpdate runs
				// without a matching BeginUpdate.
				EndUpdate();
			}
		}

		private void BuildTree(DatabaseInfo dbInfo)
		{
			BeginUpdate();
			try
			{
				IDbProvider provider = dbInfo.GetProvider();
				Nodes.Clear();

				if (provider.SupportsDatabaseList)
				{
					FillDatabaseList(GetDatabases(dbInfo));
				}
				else
				{
					FillNodeThatDoesNotSupportDatabaseList(dbInfo);
				}
			}
			catch (DbProviderException e)
			{
				JaldaLinContext.Logger?.Log(e.Message);
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Fills database list
		/// </summary>
		/// <param name="databases"></param>
		private void FillDatabaseList(StringCollection databases)
		{
			BeginUpdate();
			Nodes.Clear();
			try
			{
				// Database nodes are added empty and fill their children lazily on expand.
				foreach (string database in databases)
					Nodes.Add(new DatabaseNode(database));
			}
			catch (DbProviderException)
			{
			}
			finally
			{
				EndUpdate();
			}
		}

		private StringCollection GetDatabases(DatabaseInfo dbInfo)
		{
			return dbInfo.GetProvider().GetDatabases(dbInfo);
		}

		private async Task<StringCollection> GetDatabasesAsync(DatabaseInfo dbInfo)
		{
			return await Task.Run(() => GetDatabases(dbInfo));
		}
		#endregion

		#region IDbBrowserControl Members

		/// <summary>
		/// Gets the current <see cref="DatabaseInfo"/> object for the specified node
		/// </summary>
		/// <remarks>
		/// <para>
		/// If the node's <see cref="GetDbInfoForNode"/> returns null, <see cref="TreeDbInfo"/> is returned.
		/// </para>
		/// </remarks>
		public DatabaseInfo DbInfo
		{
			get
			{//if the current selected node is NULL, try using TreeDbInfo

				// Falls back to TreeDbInfo when nothing is selected or the selection is not a
				// BaseNode.
				DatabaseInfo databaseInfo = GetDbInfoForNode(SelectedNode);
				if (databaseInfo != null)
				{
					return databaseInfo;
				}

				return TreeDbInfo;
			}
		}

		/// <summary>
		/// Gets the currently selected table from the tree
		/// </summary>
		public TableInfo SelectedTable
		{
			get
			{
				// A selected column also counts as a selected table, through its owning table.
				TableInfo table = (SelectedNode as TableNode)?.TableInfo;

				if (table == null)
				{
					var columnNode = SelectedNode as ColumnNode;
					if (columnNode == null)
						return null;

					table = columnNode.TableInfo;
				}

				return table;
			}
		}

        /// <summary>
        /// Gets the currently selected virtual entity from the tree
        /// </summary>
        public EntityCacheInfo SelectedCacheInfo => (SelectedNode as VirtualEntityNode)?.CacheInfo;

        /// <summary>
		/// Gets the currently selected index
		/// </summary>
		public Index SelectedIndex => (SelectedNode as IndexNode)?.IndexObject;

		/// <summary>
		/// Gets the currently selected foreign key
		/// </summary>
		public ForeignKey SelectedForeignKey => (SelectedNode as ForeignKeyNode)?.ForeignKey;

		/// <summary>
		/// Gets the currently selected column
		/// </summary>
		public TableColumn SelectedColumn => (SelectedNode as ColumnNode)?.Column;

		/// <summary>
		/// Gets the currently selected view
		/// </summary>
		public TableInfo SelectedView => (SelectedNode as ViewNode)?.TableInfo;

		/// <summary>
		/// Gets the structure of the currently selected table
		/// </summary>
		public Table SelectedTableStructure
		{
			get
			{
				if (SelectedNode == null)
					return null;

				return GetTableForNode(SelectedNode);
			}
		}

		/// <summary>
		/// Gets the virtual entity nodes collection
		/// </summary>
		public TreeNodeCollection EntityNodeCollection => _entityNodesCollection;

        #endregion

        #region Component Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			Name = "DbObjectTree";
			Size = new Size(289, 406);
			ResumeLayout(false);
		}

       TreeNode Selmerel.BaseControls.IDE.IDbBrowserControlTree.SelectedNode
		{
			get
			{
				return this.SelectedNode;
			}
		}
		#endregion
	}
}
