/*
 * Provides a WPF tree of data sources and a helper that opens query editor documents.
 * DataSourceTreeBaseWPF hands node creation, addition, removal and renaming to a
 * DataSourceTreeBuilder. It fills nodes lazily as they are expanded and starts drag-and-drop from
 * the item under the mouse. QueryExecution either builds a SELECT script from a database and table
 * description and runs it in a new editor document, or opens an editor with text it is given.
 * Connections come from OpenConnection, which rethrows any failure as a CPException.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.IDE;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Selmerel.QueryEditor
{
	public class DataSourceTreeBaseWPF : TreeViewBaseWPF, IObjectTree, IDataSourceTree
	{
		public delegate void NodesHeightChanged(int height);

		public delegate void NodeSelected(TreeViewNodeViewModel nodes);

		private readonly DataSourceTreeBuilder Builder;

		public SourceView CurrentView { get; set; }

		public string KeywordForSearch { get; set; } = string.Empty;

		public bool ShowDataTypes => true;

		public bool ShowParentNode => true;

		public bool ShowElementNode => true;

		public bool ShowChildNodes => true;

		public event NodesHeightChanged RaiseEventHeightChanged;

		public DataSourceTreeBaseWPF()
		{
			SetImages();
			// The image list is set before the builder receives the tree, so it is in place before
			// any node is built.
			Builder = new DataSourceTreeBuilder(this);
			// Expanded is a bubbling routed event, so this single tree-level handler also sees
			// expansions of nested items; the handler reads e.OriginalSource to find the item that
			// actually expanded.
			AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnBeforeExpand));
			MouseMove += OnItemDrag;
			Init();
		}

		public void BuildTree()
		{
			// RefreshAsync calls this from a thread-pool thread, so the rebuild is marshalled
			// synchronously onto the UI thread before the items are touched.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke((Delegate)new Action(BuildTree));
			}
			else
			{
				// Saved tree state and the current items are cleared before repopulating, so the
				// builder starts from an empty tree filtered by KeywordForSearch (empty by
				// default).
				ClearTreeState();
				base.TreeItems.Clear();
				Builder.PopulateTree(KeywordForSearch);
			}
		}

		public void UpdateNode(string name)
		{
			// Each top-level item is cast to SharedActionTypeNode; any other item type makes the
			// cast throw InvalidCastException.
			foreach (TreeViewNodeViewModel treeItem in base.TreeItems)
			{
				foreach (SharedActionNode item in ((SharedActionTypeNode)treeItem).TreeItems)
				{
					if (item.Name == name)
					{
						item.Fill();
						// The break leaves only the inner loop, so at most one child per top-level
						// group is refilled, but every group is searched.
						break;
					}
				}
			}
		}

		public void AddNode(SharedItemInfo info)
		{
			Builder.AddSharedSourceNode(info);
		}

		public void RemoveNode(SharedItemInfo info)
		{
			Builder.RemoveSharedSourceNode(info);
		}

		public void RenameNode(SharedItemInfo info, string oldName)
		{
			Builder.RenameNode(info, oldName);
		}

		private void LoadTreeNodes()
		{
			foreach (TreeViewNodeViewModel treeItem in base.TreeItems)
			{
				LoadTreeState(treeItem);
			}
		}

		private void SaveTreeNodes()
		{
			foreach (TreeViewNodeViewModel treeItem in base.TreeItems)
			{
				SaveTreeState(treeItem, true);
			}
		}

		private void Init()
		{
			base.AllowDrop = true;
			this.BorderThickness = new Thickness(0.0);
		}

		private void SetImages()
		{
			// Images are registered under string keys; the SharedAction, DocumentNode and FileNode
			// keys come from localized strings rather than literals.
			ImageListWPF imageList = new ImageListWPF();
			imageList.Images.Add(Selmerel.Localization.Localizable.Strings.SharedAction, IconManager.GetImage(Images.SharedAction));
			imageList.Images.Add("DatabaseSource", IconManager.GetImage(Images.Database16));
			imageList.Images.Add("ExcelSource", IconManager.GetIcon(Images.XlsxFile));
			imageList.Images.Add("DelimitedSource", IconManager.GetIcon(Images.CsvFile));
			imageList.Images.Add("ReportMining", IconManager.GetIcon(Images.ReportMinerFile));
			imageList.Images.Add("Dataprep", IconManager.GetImage(Images.DataPrep, ImageMode.Original));
			imageList.Images.Add("Column", IconManager.GetImage("RuleElement16"));
			imageList.Images.Add("__Parent", IconManager.GetImage(Images.RuleParentObject16));
			imageList.Images.Add("Ref", IconManager.GetImage(Images.RuleReferencedObject16));
			imageList.Images.Add("Child", IconManager.GetImage(Images.RuleObjectCollection16));
			imageList.Images.Add("CompositeFieldComponent", IconManager.GetImage(Images.RuleSubElement16));
			imageList.Images.Add(Selmerel.Localization.Localizable.Strings.DocumentNode, IconManager.GetImage(Images.DataSourceBrowserDocumentNodeIcon));
			imageList.Images.Add(Selmerel.Localization.Localizable.Strings.FileNode, IconManager.GetImage(Images.DataSourceBrowserFileNodeIcon));
			ImageList = imageList;
		}

		private void OnBeforeExpand(object sender, RoutedEventArgs e)
		{
			if ((e.OriginalSource as TreeViewItem)?.DataContext is not TreeViewNodeViewModel treeViewNodeViewModel)
			{
				return;
			}
			// The branches are tried in order, and only the first match fills. A conditional-fill
			// node whose IsExpandable is false moves on to the later tests. An ObjectNode is
			// filled only when it has Meta and still reports NeedsFilling.
			if (treeViewNodeViewModel is ISupportsConditionalFill { IsExpandable: true } supportsConditionalFill)
			{
				supportsConditionalFill.Fill();
			}
			else if (treeViewNodeViewModel is ISupportsFill supportsFill)
			{
				supportsFill.Fill();
			}
			else if (treeViewNodeViewModel is ObjectNode objectNode && objectNode.Meta != null && objectNode.NeedsFilling)
			{
				objectNode.FillNode(this);
			}
		}

		private void OnItemDrag(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			// Walks up from the element under the mouse to its containing TreeViewItem; the move
			// is ignored when no item or view model is found.
			TreeViewNodeViewModel treeViewNode = base.TreeViewItemFromChild(e.OriginalSource as UIElement)?.DataContext as TreeViewNodeViewModel;
			if (treeViewNode != null)
			{
				if (!(IdeManager.Instance.SelectedDocument is DocumentWindowStartPageWPF))
				{
					// The dragged node is selected and RaiseEventOnNodeSelect is raised before the
					// drag starts, so listeners see the node being dragged.
					UpdateSelectedNode(treeViewNode);
					new AnalyticsDragDropHelper(this).Perform(treeViewNode, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
				}
			}
		}

		private void UpdateSelectedNode(TreeViewNodeViewModel node)
		{
			if (node != null)
			{
				base.SelectedNode = node;
				this.RaiseEventOnNodeSelect?.Invoke(node);
			}
		}

		public event NodeSelected RaiseEventOnNodeSelect;

		protected override void ShowPopupMenu(TreeViewItem node)
		{
			// A null item or a non-node DataContext passes null to GetPopupMenu, and a null menu
			// means nothing is shown.
			DataSourceTreeBuilder.GetPopupMenu(((FrameworkElement)node)?.DataContext as TreeViewNodeViewModel)?.Show(this);
		}

		public async Task RefreshViewAsync(IDictionary<string, FtpConnectInfo> infoList)
		{
			await Task.CompletedTask;
		}

		public async Task RefreshAsync(bool isRefreshFromToolbar = false)
		{
			// BuildTree runs on a pool thread and then dispatches back to the UI thread, so the
			// awaiting caller resumes only after the rebuild is done.
			await Task.Run(delegate
			{
				BuildTree();
			});
		}
	}
	public class QueryExecution
	{
		private DocumentWindowQueryEditorWPF _Window;

		public DatabaseInfo DatabaseInfo { get; set; }

		public TableInfo TableInfo { get; set; }

		public QueryExecution()
		{
		}

		/// <summary>
		/// Only stores the inputs; Execute or ExecuteAsync later turns them into a SELECT script.
		/// </summary>
		public QueryExecution(DatabaseInfo dbInfo, TableInfo tableInfo)
		{
			DatabaseInfo = dbInfo;
			TableInfo = tableInfo;
		}

		public QueryExecution(DatabaseInfo dbInfo, string name, string queryText)
		{
			// Opens the editor without a connection and keeps it in _Window;
			// OpenAndAssignConnection and ExecuteQueryAsync both use that stored window. This
			// constructor leaves DatabaseInfo unset.
			CreateQueryWindow(dbInfo);
			_Window.Editor.Text = queryText;
			AssignWindowProperties(dbInfo, name, _Window);
		}

		public QueryExecution(DatabaseInfo dbInfo, string name, string queryText, bool execute)
		{
			DatabaseInfo = dbInfo;
			// Opens the connection synchronously while creating the window, but does not store the
			// window in _Window.
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = CreateWindow(dbInfo, name);
			if (documentWindowQueryEditorWPF != null)
			{
				documentWindowQueryEditorWPF.Editor.Text = queryText;
				documentWindowQueryEditorWPF.Editor.IsDirty = false;
				if (execute)
				{
					documentWindowQueryEditorWPF.ExecuteQUery();
				}
			}
		}

		public async Task ExecuteQueryAsync(string queryText)
		{
			// Does nothing unless _Window was set by CreateQueryWindow or the three-argument
			// constructor.
			if (_Window != null)
			{
				_Window.Editor.Text = queryText;
				_Window.Editor.IsDirty = false;
				await _Window.ExecuteQueryAsync();
			}
		}

		private DocumentWindowQueryEditorWPF CreateWindow(DatabaseInfo dbInfo, string name)
		{
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = CreateNewWindow(dbInfo);
			if (documentWindowQueryEditorWPF == null)
			{
				return null;
			}
			AssignWindowProperties(dbInfo, name, documentWindowQueryEditorWPF);
			return documentWindowQueryEditorWPF;
		}

		private void AssignWindowProperties(DatabaseInfo dbInfo, string name, DocumentWindowQueryEditorWPF window)
		{
			if (window != null)
			{
				window.Editor.IsDirty = false;
				window.Text = GetTitleConnectionInfo(dbInfo);
				if (!string.IsNullOrEmpty(name))
				{
					window.Text = window.Text + "-" + name;
				}
			}
		}

		private string GetQuery()
		{
			// An empty string tells Execute and ExecuteAsync to skip running; the CPException path
			// returns null, which they treat the same way through IsNullOrWhiteSpace.
			if (DatabaseInfo == null || TableInfo == null || string.IsNullOrEmpty(TableInfo.Name))
			{
				return string.Empty;
			}
			try
			{
				TableInfo tableInfo = TableInfo;
				// A table with no schema takes the database's default schema before its definition
				// is loaded.
				if (string.IsNullOrEmpty(tableInfo.Schema) && !string.IsNullOrEmpty(DatabaseInfo.Schema))
				{
					tableInfo.Schema = DatabaseInfo.Schema;
				}
				Table val = LoadSelectedTable(tableInfo);
				if (val == null || val.Columns.Count == 0)
				{
					// This is a plain Exception, not a CPException, so the handler below does not
					// catch it and it reaches the caller.
					throw new Exception(string.Format(Messages.InvalidOrMissingTableP0.Text, TableInfo.FullName));
				}
				return DatabaseInfo.GetProvider().GetSelectScript(val, DatabaseInfo, false);
			}
			catch (CPException ex)
			{
				InfoBoxWPF.ShowError(ex);
				return null;
			}
		}

		public void Execute()
		{
			string query = GetQuery();
			if (!string.IsNullOrWhiteSpace(query))
			{
				RunQuery(query);
			}
		}

		public async Task ExecuteAsync()
		{
			string query = GetQuery();
			if (!string.IsNullOrWhiteSpace(query))
			{
				await RunQueryAsync(query);
			}
		}

		private void RunQuery(string select)
		{
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = CreateNewWindow(DatabaseInfo);
			if (documentWindowQueryEditorWPF != null)
			{
				documentWindowQueryEditorWPF.Editor.Text = select;
				documentWindowQueryEditorWPF.Editor.IsDirty = false;
				// Example: Server "srv", Database "sales" and SchemaTableName "dbo.Orders" give
				// the title "srv_sales_dbo_Orders.sql".
				documentWindowQueryEditorWPF.Text = $"{DatabaseInfo.Server}_{DatabaseInfo.Database}_{TableInfo?.SchemaTableName.Replace('.', '_')}.sql";
				documentWindowQueryEditorWPF.ExecuteQUery();
			}
		}

		private async Task RunQueryAsync(string select)
		{
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = CreateNewWindow(DatabaseInfo);
			if (documentWindowQueryEditorWPF != null)
			{
				documentWindowQueryEditorWPF.Editor.Text = select;
				documentWindowQueryEditorWPF.Editor.IsDirty = false;
				// Without a server name, the provider name takes its place, e.g.
				// "<provider>_dbo_Orders.sql".
				if (!string.IsNullOrEmpty(DatabaseInfo.Server))
				{
					documentWindowQueryEditorWPF.Text = $"{DatabaseInfo.Server}_{DatabaseInfo.Database}_{TableInfo?.SchemaTableName.Replace('.', '_')}.sql";
				}
				else
				{
					documentWindowQueryEditorWPF.Text = DatabaseInfo.GetProvider().Name + "_" + TableInfo?.SchemaTableName.Replace('.', '_') + ".sql";
				}
				await documentWindowQueryEditorWPF.ExecuteQueryAsync();
			}
		}

		private Table LoadSelectedTable(TableInfo tableInfo)
		{
			return DatabaseInfo.GetProvider().GetTableSchema(tableInfo, DatabaseInfo);
		}

		private string GetTitleConnectionInfo(DatabaseInfo info)
		{
			if (info == null)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(info.Server))
			{
				// Example: "srv" and "sales" give "srv.sales". AssignWindowProperties then appends
				// "-" and the name, e.g. "srv.sales-Report".
				return info.Server + "." + info.Database;
			}
			return info.Database ?? "";
		}

		private DocumentWindowQueryEditorWPF CreateNewWindow(DatabaseInfo dbInfo)
		{
			// The document is created before the connection is tried. A failed connection shows an
			// error and returns null, leaving the created document in place.
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = (DocumentWindowQueryEditorWPF)(object)IdeManager.Instance.CreateDocument("DocumentWindowQueryEditorWPF", true);
			if (dbInfo == null)
			{
				// A null dbInfo yields an editor with no connection or DbInfo assigned.
				return documentWindowQueryEditorWPF;
			}
			IDbConnection connection = null;
			try
			{
				connection = OpenConnection(dbInfo);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
				return null;
			}
			documentWindowQueryEditorWPF.ExecutionControl.Connection = connection;
			documentWindowQueryEditorWPF.ExecutionControl.DbInfo = dbInfo;
			return documentWindowQueryEditorWPF;
		}

		public void CreateQueryWindow(DatabaseInfo dbInfo)
		{
			DocumentWindowQueryEditorWPF documentWindowQueryEditorWPF = (DocumentWindowQueryEditorWPF)(object)IdeManager.Instance.CreateDocument("DocumentWindowQueryEditorWPF", true);
			_Window = documentWindowQueryEditorWPF;
			if (dbInfo != null)
			{
				documentWindowQueryEditorWPF.ExecutionControl.DbInfo = dbInfo;
			}
		}

		public async Task OpenAndAssignConnection(DatabaseInfo dbInfo)
		{
			// Requires CreateQueryWindow to have set _Window first; a null connection leaves the
			// window's connection unchanged.
			IDbConnection dbConnection = await AsyncHelpers.Start(() => OpenConnection(dbInfo));
			if (dbConnection != null)
			{
				_Window.ExecutionControl.Connection = dbConnection;
			}
		}

		private IDbConnection OpenConnection(DatabaseInfo dbInfo)
		{
			try
			{
				// A null dbInfo returns a null connection, and any failure to open is wrapped in a
				// CPException carrying the connection-error message.
				return dbInfo?.CreateAndOpenConnection();
			}
			catch (Exception innerException)
			{
				throw new CPException(Messages.ErrorOpeningConnection.Text, innerException);
			}
		}
	}
}
