/*
 * Shows the report-mining document selected in the IDE as a tree of layouts and fields, with a
 * second pane listing its export settings. When the IDE selects a DocumentWindowReportMining, the
 * control takes that window's UdDocument, registers itself as an observer, and listens for its
 * selection changes. Document transactions arrive through DocumentModified, and RefreshItems then
 * rebuilds or patches the tree. Tree gestures and toolbar commands go the other way: they resolve
 * the node to a layout or field and call the current document window. Two flags stop these
 * directions from echoing each other: _ModifiedByRefresh mutes the tree handlers, and _IsObserving
 * is reported as false while this control makes its own change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport
{
	/// <summary>
	/// Provides tree-based browsing of the ud document model.
	/// </summary>
	public class ReportMiningBrowser : BaseControl, IDocumentObserver
	{
		/// <summary>
		/// Set in IdeManager_SelectedDocumentChanged and null while no report-mining window is
		/// selected; the internal command methods test it before forwarding.
		/// </summary>
		internal DocumentWindowReportMining _CurrentDocumentWindow;
		/// <summary>
		/// True while this control changes tree selection or node content itself, so the tree's
		/// select, rename, move and double-click handlers return early instead of writing the
		/// change back to the document.
		/// </summary>
		private bool _ModifiedByRefresh;
		private UdDocument _Report;
		private SelmerelNavigationBarPanel navigationBarPanelReportTree;
		private ReportExportSettingBrowser reportExportSettingBrowser;
		private ReportMiningTree reportTree;
		private SelmerelToolbar toolBar1;
		private SelmerelNavigationBar navigationBar1;
		private QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane navigationPaneReportBrowser;
		private QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane navigationPaneExportSettings;
        /// <summary>
        /// Returned by IsObserving; cleared while a transaction is being applied to the tree and
        /// while this control pushes a field move or a selection to the document, then set back.
        /// </summary>
        private bool _IsObserving = true;

		public ReportMiningBrowser()
		{
			InitializeComponent();
			// In the designer the constructor stops here, so the IdeManager singleton and its
			// events are never touched.
			if (DesignMode)
				return;

			IdeManager = IdeManager.Instance;
			// BuildToolbar needs reportTree and toolBar1, so it must follow InitializeComponent.
			BuildToolbar();
			IdeManager.DocumentCreated += new EventHandler<DocumentWindowsEventArgs>(IdeManager_DocumentCreated);
			IdeManager.SelectedDocumentChanged += new EventHandler<DocumentWindowsEventArgs>(IdeManager_SelectedDocumentChanged);
			Timer.Start();
			// Each tick re-evaluates which toolbar commands are enabled.
			Timer.Tick += new EventHandler(Timer_Tick);
			reportTree.AfterSelect += new TreeViewEventHandler(textReportTree_AfterSelect);
			reportTree.MetaMoved += new EventHandler<MetaMoveArgs>(reportTree_MetaMoved);
			reportTree.ItemRenamed += new EventHandler<ItemRenamedArgs>(reportTree_ItemRenamed);
			reportTree.FieldMoved += new EventHandler<FieldMovedArgs>(reportTree_FieldMoved);
			reportTree.DoubleClick += new EventHandler(ReportTree_DoubleClick);
		}


		/// <summary>
		/// Gets or sets the IdeManager associated with this ReportMiningBrowser.
		/// </summary>
		/// <value>Instance of IdeManager.</value>
		public IdeManager IdeManager { get; set; }

		/// <summary>
		/// Gets or sets the UdDocument that will be displayed in this browser.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UdDocument Report
		{
			get
			{
				return _Report;
			}

			set
			{
				_Report = value;

				// The export-settings pane always follows the same document and gets a back
				// reference for its commands.
				reportExportSettingBrowser.ReportMiningBrowser = this;
				reportExportSettingBrowser.Report = value;
				if (value == null)
				{					
					// A null report clears the panel caption and empties the tree by dropping its
					// context.
					navigationBarPanelReportTree.Text = string.Empty;
					this.reportTree.NetContext = null;
				}
				else
				{
					// check to see if the current document window is the same as the one providing the 
					// UdDocument.
					if (IdeManager.SelectedDocument is DocumentWindowReportMining)
					{
						// The tree is rebuilt only while a report-mining window is the selected
						// document, and the document's current layout and field are reselected.
						RefreshTree(Report.CurrentLayout, Report.CurrentField);
					}
				}
			}
		}

		internal ReportMiningTree ReportTree => reportTree;

		#region IDocumentObserver

        public void DocumentModified(DocumentTransactionBase transaction)
		{
            // The try/finally restores _IsObserving even when the cast or the refresh throws; a
            // transaction that is not a UdDocumentTransaction throws InvalidCastException here.
            try
            {
                _IsObserving = false;
                var rdt = (UdDocumentTransaction)transaction;
			    RefreshItems(rdt);
            }
            finally
            {
                _IsObserving = true;
            }
		}

        public bool IsObserving => _IsObserving;

        #endregion

        #region Event Handlers

		private void reportTree_FieldMoved(object sender, FieldMovedArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Observation is paused around the move so this control is not reported as observing
			// the change it caused.
			this._IsObserving = false;
			_CurrentDocumentWindow.MoveField(e.Container, e.Index, e.IndexBefore);
			this._IsObserving = true;

		}

		private void reportTree_ItemRenamed(object sender, ItemRenamedArgs e)
		{
			if (_ModifiedByRefresh)
				return;
            _CurrentDocumentWindow.RenameItem(e.Item, e.NewName);
		}

		private void reportTree_MetaMoved(object sender, MetaMoveArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			_CurrentDocumentWindow.MoveRegion(e.Source, e.Destination);
		}


		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.RefreshEnabledDisabled(toolBar1.CommandLinks);
		}

		private void textReportTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Selections made by ChangeTreeSelection are ignored so they are not pushed back into
			// the document.
			if (_ModifiedByRefresh)				return;
            _IsObserving = false;
			// Clearing the current field as well means SetCurrentItem starts from no selection for
			// both the layout and the field.
			Report._CurrentField = null;
			this.Report.CurrentLayout = null; // this is here to make sure that the SetCurrentLayoutAndBroadcast happens always below.
			SetCurrentItem(e.Node);
            _IsObserving = true;

		}

		private void ReportTree_DoubleClick(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Only editing calculated fields
			if (Report.CurrentField == null || !Report.CurrentField.IsCalculated || reportTree.SelectedNode == null)
				return;

			EditField(reportTree.SelectedNode);
		}

		private void IdeManager_DocumentCreated(object sender, DocumentWindowsEventArgs e)
		{
			// Only pay attention to the document window for a Report Mining
			if (!(e.Window is DocumentWindowReportMining))
				return;

			e.Window.TextChanged += new EventHandler(Window_TextChanged);
		}

		private void Window_TextChanged(object sender, EventArgs e)
		{
			// 1. ignore selected dockable windows and deal only with selected documents.
			// 2. reportXmlEditor is not a document.
			if (sender is DocumentWindowReportMining && sender == IdeManager.SelectedDocument && reportTree.TopNode != null)
				reportTree.TopNode.Text = ((DocumentWindowReportMining)sender).Text;
		}

		private void BuildToolbar()
		{
			var treeToolbarBuilder = new ReportTreeToolbarBuilder(reportTree);

			// Both the tree and the toolbar builder hold a back reference, so their commands call
			// the internal methods of this browser.
			reportTree.ReportMiningBrowser = this;
			treeToolbarBuilder.ReportMiningBrowser = this;


			treeToolbarBuilder.BuildToolbar(toolBar1);			
		}

		private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
		{
			// Only pay attention to the document window for a Report Mining
			if (IdeManager.SelectedDocument is DocumentWindowReportMining)
			{
				// Assigning Report first rebuilds the tree; the remove-then-add pairs below keep a
				// reselected document from registering this control or its handler twice.
				Report = ((DocumentWindowReportMining)IdeManager.SelectedDocument).TextReport;
				Report.RemoveObserver(this);
				Report.AddObserver(this);
				_CurrentDocumentWindow = (DocumentWindowReportMining)IdeManager.SelectedDocument;
				Report.CurrentItemSelectionChanged -= CurrentDcoumetnWindow_ItemSelectionChanged;
				Report.CurrentItemSelectionChanged +=
					CurrentDcoumetnWindow_ItemSelectionChanged;

				DockWindows.Activate("ReportBrowser", true);
			}
			else
			{
				// Leaving a report-mining document unsubscribes from selection changes, clears the
				// report and window, and hides the dock window.
				if (Report != null)
				{
					Report.CurrentItemSelectionChanged -= CurrentDcoumetnWindow_ItemSelectionChanged;
				}

				Report = null;
				_CurrentDocumentWindow = null;
				DockWindows.Hide("ReportBrowser");
				return;
			}
		}

		/// <summary>
		/// Selection made in the document window is mirrored into the tree.
		/// </summary>
		private void CurrentDcoumetnWindow_ItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
		{
			ChangeTreeSelection(e.Layout, e.Field);
		}

		#endregion Event Handlers

		private void RefreshTree(ReportLayout layout, ReportLayoutField field)
		{
			if (Report == null)
				return;
			// The rebuild, restoring the expansion state, and reselecting run in that order inside
			// BeginUpdate/EndUpdate, so the tree repaints once.
			reportTree.BeginUpdate();
			FillTree();
			RefreshTreeExpansions();
			ChangeTreeSelection(layout, field);
			reportTree.EndUpdate();
		}

		private void RefreshTreeExpansions()
		{
			reportTree.RefreshTreeExpansions(reportTree.Nodes);
		}

		private void ChangeTreeSelection(ReportLayout layout, ReportLayoutField field)
		{
			// With no field, the layout node is searched, or the root layout when layout is also
			// null; a field with a null layout leaves node null and changes nothing.
			TreeNode node = null;

			if (field == null)
			{
				var path = layout == null ?
									new ObjectPath(Report.ReportLayout) :
									ObjectPath.GetPathForObject(Report.ReportLayout.Meta, layout.Meta);

                // sometimes node turns out to be null because it hasn't been loaded by the tree yet, so we need to .ExpandAll() 
                node = this.reportTree.FindNode(path);
                if (node == null)
                {
                    this.reportTree.ExpandAll();
                    node = this.reportTree.FindNode(path);
                }
            }
			else if (layout != null)
			{
				// A field node's path is its layout's path with '.' and the field name appended.
				var layoutPath = ObjectPath.GetPathForObject(Report.ReportLayout.Meta, layout.Meta);
				node = this.reportTree.FindNode(layoutPath + "." + field.Name);
				if (node == null)
				{
					this.reportTree.ExpandAll();
					node = this.reportTree.FindNode(layoutPath + "." + field.Name);
				}
			}

			if (node != null)
			{
				// The flag makes textReportTree_AfterSelect return, so the programmatic selection
				// is not sent back to the document.
				_ModifiedByRefresh = true;
				reportTree.SelectedNode = node;
				_ModifiedByRefresh = false;
			}
		}

		private void RefreshItems(UdDocumentTransaction rdt)
		{
			if (Report == null)
				return;

			// The flag covers the whole switch; action types not listed leave the tree unchanged.
			this._ModifiedByRefresh = true;
			var field = rdt.Current.Field;

			switch (rdt.ActionType)
			{
				case UdActionType.Startup:

					RefreshTree(Report.CurrentLayout, field);
					break;

				case UdActionType.EditField:
					// Only the selected node is patched first; the whole tree is rebuilt only if
					// the composite type, ValueIfNull or DefaultValue changed.
					RefreshNode(rdt.Current.Field);
					if (rdt.Before.Field.FieldDataType != rdt.Current.Field.FieldDataType)
						RefreshNode(rdt.Current.Field);
					if (rdt.Before.Field.CompositeType != rdt.Current.Field.CompositeType
						|| rdt.Before.Field.ValueIfNull != rdt.Current.Field.ValueIfNull
						|| rdt.Before.Field.DefaultValue != rdt.Current.Field.DefaultValue)
						RefreshTree(Report.CurrentLayout, field);
					break;

				case UdActionType.MoveField:
					// The transaction can ask for the rebuild to be skipped.
					if (!rdt.SuppressTreeRefresh)
						RefreshTree(Report.CurrentLayout, null);
					break;

				case UdActionType.AddField:
				case UdActionType.DeleteField:
				case UdActionType.AddDataRegion:
				case UdActionType.AddFooterRow:
				case UdActionType.AddHeaderRow:
				case UdActionType.DeleteRegion:
					// Structural changes rebuild the whole tree and select the current layout with
					// no field.
					RefreshTree(Report.CurrentLayout, null);
					break;

				case UdActionType.EditRegion:
					if (rdt.Current.Properties.IsCollection != rdt.Before.Properties.IsCollection)
					{
						// When you change this addition of CollectionInfo it should also show in the tree as children.
						// unfortunately the Report Mining tree isn't quiet smart enouch to check it pregen 
                        // for now we refresh the entire tree:
						RefreshTree(Report.CurrentLayout, null);
					}
					else
					{
						// Otherwise only the selected layout node is updated, and RefreshNode
						// rebuilds the tree if the child count no longer matches.
						RefreshNode(Report.CurrentLayout);
					}

					break;

				case UdActionType.Rename:
                    // The member is resolved under the layout at the current path: an element
                    // yields the field, a reference the referenced layout, and anything else a
                    // child layout.
                    ReportLayout layout = Report.GetLayout(rdt.Current.Path);

                    if (layout.GetMemberType(rdt.Current.Name) == MemberType.Element)
                        field = (ReportLayoutField)layout.Fields[rdt.Current.Name, true];
                    else if (layout.GetMemberType(rdt.Current.Name) == MemberType.Reference)
                        layout = (ReportLayout)layout.Referenced[rdt.Current.Name];
                    else
                        layout = (ReportLayout)layout.Children[rdt.Current.Name];

                    // field still holds rdt.Current.Field unless the member was an element, so a
                    // non-null field selects the element rename; the old node is found by the
                    // before path with '.' and the before name.
                    if (field == null)
                        RenameLayoutNode(rdt.Before.Path + "." + rdt.Before.Name, layout);
                    else
                        RenameElementNode(rdt.Before.Path + "." + rdt.Before.Name, field);

					break;

				case UdActionType.AddExportSetting:
				case UdActionType.DeleteExportSetting:
				case UdActionType.EditExportSetting:
					// Reassigning the report makes the export-settings pane reload its list.
					reportExportSettingBrowser.Report = Report;
					break;
			}

			this._ModifiedByRefresh = false;
		}

		private void RenameElementNode(string oldName, ReportLayoutField field)
		{
			// The node is found by its old path; a missing node or one of another type is left
			// alone; otherwise its meta and text take the new object and name.
			var node = reportTree.FindNode(oldName);
			if (node == null)
				return;

			var en = node as ElementNode;
			// if the node provided was a valid element node, update meta value stored and node text.
			if (en != null)
			{
				en.Meta = field;
				en.Text = field.Name;
			}
		}

		private void RenameLayoutNode(string oldName, ReportLayout layout)
		{
			// Same as RenameElementNode, but for layout nodes (ObjectNode) and a ReportLayout.
			var node = reportTree.FindNode(oldName);
			if (node == null)
				return;

			var on = node as ObjectNode;
			// if the node provided was a valid object node, update meta value stored and node text.
			if (on != null)
			{
				on.Meta = layout;
				on.Text = layout.Name;
			}
		}

		private void RefreshNode(ReportLayoutField field)
		{
			// Acts on the selected node only, which is taken to be the edited field; nothing
			// happens unless it is an ElementNode.
			if (!(reportTree.SelectedNode is ElementNode))
				return;

			var oldField = (reportTree.SelectedNode as ElementNode).Meta as ReportLayoutField;
			(reportTree.SelectedNode as ElementNode).Meta = field;

			// Validation runs before the early return, so error marks update even when the name
			// and type are unchanged.
			reportTree.VerifyAndShowError(reportTree.SelectedNode);

			// if the new meta matches the old node text and the rest of the meta properties haven't changed, then skip.
			if (reportTree.SelectedNode.Text == field.Name && oldField.DataType == field.DataType)
				return;

			reportTree.SelectedNode.Text = field.Name;
		}

		private void RefreshNode(ReportLayout layout)
		{
			if (!(reportTree.SelectedNode is ObjectNode))
				return;

			(reportTree.SelectedNode as ObjectNode).Meta = layout;

			// if when the node was selected it had this number of child nodes; see if everything is the same.
			if (reportTree.SelectedNode.Nodes.Count !=
					layout.Fields.Count + layout.Referenced.Count + layout.Children.Count)
			{
				RefreshTree(layout, null);
			}

			if (reportTree.SelectedNode.Text == layout.Name)
				return;

			reportTree.SelectedNode.Text = layout.Name;
		}

		/// <summary>
		/// Rebuilds the data/report tree.
		/// </summary>
		private void FillTree()
		{
			// Each rebuild uses a new interpreter whose context declares only the root layout meta
			// under its own name; the tree builds its nodes from that context.
			var interpreter = new NetInterpreter(false);
			interpreter.Declare(((INamed)Report.ReportLayout.Meta).Name, Report.ReportLayout.Meta, true);

			reportTree.Visible = false;
			reportTree.NetContext = interpreter.Context;
			reportTree.Visible = true;
		}

		/// <summary>
		/// On a layout node, SetCurrentLayoutAndBroadcast is called. On a field node, the layout is
		/// set directly when it differs and the field is assigned afterwards.
		/// </summary>
		private void SetCurrentItem(TreeNode node)
		{
			var layout = GetLayout(node);
			var field = GetField(node);

			if (Report != null)
			{
				if (Report.CurrentLayout != layout)
				{
					if (field != null)
						Report.CurrentLayout = layout;
					else
						Report.SetCurrentLayoutAndBroadcast(layout);
				}
				else if (field == null)
					Report.SetCurrentLayoutAndBroadcast(layout);

				if (field != null)
					Report.CurrentField = field;
			}
		}

		/// <summary>
		/// An element node yields its parent's layout, and the parent must be an ObjectNode or the
		/// cast throws; an object node yields its own meta; any other node gives null.
		/// </summary>
		private ReportLayout GetLayout(TreeNode node)
		{
			ReportLayout layout = null;
			if (node is ElementNode)
				layout = ((ObjectNode)node.Parent).Meta as ReportLayout;
			else if (node is ObjectNode)
				layout = ((ObjectNode)node).Meta as ReportLayout;

			return layout;
		}

		/// <summary>
		/// Only element nodes yield a field; any other node returns null.
		/// </summary>
		private ReportLayoutField GetField(TreeNode node)
		{
			ReportLayoutField field = null;
			ReportLayoutField layoutField = null;
			if (node is ElementNode)
			{
				// Text containing '$' refers to a sibling named by the text before the first '$';
				// for example, "Amount$2" looks for a sibling "Amount", and the last match wins.
				if (node.Text.Contains("$"))
				{
					string nodeText = node.Text.Substring(0, node.Text.IndexOf('$'));
					foreach (TreeNode item in node.Parent.Nodes)
					{
						if (item.Text == nodeText)
						{
							field = (item as ElementNode).Meta as ReportLayoutField;
						}
					}
				}
				else
				{
					field = (node as ElementNode).Meta as ReportLayoutField;
				}

				var layout = GetLayout(node);
				// The field is then mapped by index into the layout found by path from the root
				// meta; if that layout is null or has no field at that index, the node's own field
				// is returned.
				var metaLayout = (ReportLayout)ObjectPath.GetPathForObject(Report.ReportLayout.Meta, layout.Meta).Meta;

				if (metaLayout == null || metaLayout.Fields.Count <= field.Index)
					return field;

				layoutField = (ReportLayoutField)metaLayout.GetElementAt(field.Index);
			}

			return layoutField;
		}

		/// <summary>
		/// Each tree command resolves the node to a layout or field and forwards to the current
		/// window only when both the window and that object exist.
		/// </summary>
		internal void AddCalculatedField(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddCalculatedFied(layout);
		}

		internal void EditField(TreeNode node)
		{
			var field = GetField(node);

			if (_CurrentDocumentWindow != null && field != null)
				_CurrentDocumentWindow.EditField(field);
		}

		internal void DeleteField(TreeNode node)
		{
			var field = GetField(node);

			if (_CurrentDocumentWindow != null && field != null)
				_CurrentDocumentWindow.DeleteField(field);
		}

		internal void DeleteRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.DeleteRegion(layout);
		}

		internal void AddDataRegionSingle(TreeNode node)
		{
			var layout = GetLayout(node);

			// The layout only gates the call; the window is told just whether the data region is
			// single or multiple.
			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddDataRegion(false);
		}

		internal void AddDataRegionMultiple(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddDataRegion(true);
		}

		internal void AddHeaderRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			// As with data regions, the header, footer, append and container commands take no
			// layout; the node merely has to resolve to one.
			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddHeaderRegion();
		}

		internal void AddFooterRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddFooterRegion();
		}

		internal void AddAppendRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddAppendRegion();
		}

		internal void EditRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.EditRegion(layout);
		}

		internal void AddContainerRegion(TreeNode node)
		{
			var layout = GetLayout(node);

			if (_CurrentDocumentWindow != null && layout != null)
				_CurrentDocumentWindow.AddContainerRegion(false);
		}

		/// <summary>
		/// Builds a new destination for the node's layout and opens it in the editor; OK appends it
		/// after the last export table, reloads the pane, optionally runs it, and switches to the
		/// export pane. Cancel discards it.
		/// </summary>
		internal void AddExportsetting(TreeNode node, bool run = false, UdExportOutputType exportType = UdExportOutputType.Excel
)
		{
			var layout = GetLayout(node);

			if (layout != null)
			{
				var destinationAction = CreateDestAction(exportType, layout);
				ActionEditorForm dataflowDestinationEditor = new ActionEditorForm(new DiagramViewVisualMonitor())
				{
					Icon = (IconManager.MakeIcon(destinationAction.ActionTemplate.Image, 16)),
					TaskItem = destinationAction,
					StartPosition = FormStartPosition.CenterScreen,
					Size = new System.Drawing.Size(800, 600)
				};

				if (dataflowDestinationEditor.ShowDialog() == DialogResult.OK)
				{
					destinationAction = dataflowDestinationEditor.TaskItem;
					Report.AddExportTable(destinationAction, Report.ExportTables.Count);
					reportExportSettingBrowser.Report = Report;
					if (run)
					{
						Export(destinationAction);
					}
					navigationBar1.SelectedPane = navigationPaneExportSettings;
				}
			}
		}

		private FlowDocumentItemAction CreateDestAction(UdExportOutputType exportType, ReportLayout layout)
		{
			var exportLayout = Report.BuildExportLayout(layout);

			// A unique name starts as "<layout>_Export"; while taken, the text before the first
			// '_' gets a counter from 1 appended. For example, "Sales_Export" taken gives
			// "Sales_1", then "Sales_2".
			int i = 1;
			string exportLayoutName = layout.Name + "_Export";
			while (Report.ExportTables.Contains(exportLayoutName))
			{
				string strName = exportLayoutName.Contains("_") ? exportLayoutName.Substring(0, exportLayoutName.IndexOf('_')) : exportLayoutName;
				exportLayoutName = strName + "_" + i++;
			}

			exportLayout.Name = exportLayoutName;
			FlowDocumentItemAction destinationAction = Report.BuildDestination("", exportLayout, exportType);

			// Only database destinations get connection and table defaults.
			if (exportType == UdExportOutputType.Database)
				SetDatabaseActionProperties(exportLayout, destinationAction);
			return destinationAction;
		}

		private static void SetDatabaseActionProperties(
			UdExportTableLayout exportLayout,
			FlowDocumentItemAction destinationAction)
		{
			//If MRU exists, set it else create new one.
			DatabaseInfo di = DefaultManager.GetDefaultDbInfo(DefaultManager.ConnectionMru);

			if (di == null)
				di = new DatabaseInfo();

			di.providerFilter = Common.GetFilterForSupportedProviders();

			DataflowItemDataDestinationDatabase destination =
				(DataflowItemDataDestinationDatabase)destinationAction.ItemData;

			destination.DbInfo = di;

			destination.DbWriterOptions.CreateNewTable = true;
			destination.DbWriterOptions.DbInfo.TableInfo = destination.DbWriterOptions.TableInfo = new TableInfo(exportLayout.Name);
		}

		internal void RemoveExportSetting(FlowDocumentItemAction exportSetting)
		{
			// The setting is deleted by its position in ExportTables, and the pane is reloaded.
			var pos = Report.ExportTables.IndexOf(exportSetting);
			Report.DeleteExportTable(pos);

			reportExportSettingBrowser.Report = Report;
		}

		internal void EditExportsetting(FlowDocumentItemAction exportSetting)
		{
			// The editor works on an XML-serialized clone, so Cancel leaves the stored setting
			// untouched; OK replaces it at the original's index.
			var modifiedItem = XmlConverter.CloneWithXmlSerialization(exportSetting);
			var exportSettingEditor = new ActionEditorForm(new DiagramViewVisualMonitor());
			exportSettingEditor.Icon = (IconManager.MakeIcon(modifiedItem.ActionTemplate.Image, 16));
			exportSettingEditor.TaskItem = modifiedItem;
			exportSettingEditor.StartPosition = FormStartPosition.CenterScreen;
			exportSettingEditor.Size = new System.Drawing.Size(800, 600);

			if (exportSettingEditor.ShowDialog() == DialogResult.OK)
			{
				var pos = Report.ExportTables.IndexOf(exportSetting);
				Report.EditExportTable(pos, exportSettingEditor.TaskItem);
				reportExportSettingBrowser.Report = Report;
			}
		}

		internal void Export(FlowDocumentItemAction action)
		{
			// A dirty document is saved first; if it still has no file path afterwards, the export
			// does not start.
			if (_CurrentDocumentWindow.IsDirty)
			{
				if (string.IsNullOrEmpty(_CurrentDocumentWindow.FilePath))
				{
					InfoBox.ShowValidation(Localizable.Messages.YouMustSaveTheReportModelBeforeRunningTheExport1.Text);
				}
				_CurrentDocumentWindow.Save();
				if (string.IsNullOrEmpty(_CurrentDocumentWindow.FilePath))
					return;
			}

			// The job gets an XML clone with the chosen setting name, so the open document is not
			// changed; the file is passed as a UNC path.
			var doc = XmlConverter.CloneWithXmlSerialization(Report);
			doc.ExportSettingNameForJob = action.Name;
			JaldaLinContext.Client.JobStarter.StartAndMonitorJob(doc, new FilePath(_CurrentDocumentWindow.FilePath).UncPath);
		}

		internal void PreviewExport(FlowDocumentItemAction action)
		{
			// Unlike Export, preview sets the setting name on the open document itself.
			Report.ExportSettingNameForJob = action.Name;
			try
			{
				var previewDataflow = Report.BuildExportDocument(null, null, _CurrentDocumentWindow.FilePath, true);
				string tabTitle = Localizable.Strings.Dest;
				// The preview appears only if the DataPreview dockable window exists; build or
				// display errors are reported to the user instead of propagating.
				var dpw = (DataPreviewControl)IdeManager.Instance.GetDockableWindowInnerControl("DataPreview");
				if (dpw != null)
				{
					dpw.ShowData(previewDataflow, tabTitle, DataPreviewType.Preview);
					IdeManager.Instance.ActivateDockableWindow("DataPreview", false);
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		protected override void OnKeyDown(KeyEventArgs evt)
		{
			base.OnKeyDown(evt);
			// F1 anywhere in the control opens help.
			if (evt.KeyValue == (int)Keys.F1)
				ShowHelp();
		}

		private void ShowHelp()
		{
			// A null help map entry falls back to the generic help page; the URL must be absolute
			// or the Uri constructor throws.
			var helpTagMap = HelpTagManager.Instance.HelpTagMaps["ReportMining"];
			var helpUrl = helpTagMap == null ? UserOptions.Instance.GenericHelpPage : helpTagMap.ReadMoreUrl;

			var window =
			(DocumentWindowBrowserBase)IdeManager.Instance.CreateDocument(typeof(DocumentWindowBrowserBase).Name, true);

			window.HomeUri = new Uri(helpUrl, UriKind.Absolute);
			window.Text = string.Format(Localizable.Strings.ReportMinerHelpP01, Name);
		}

		#region Methods

		/// <summary>
		/// Replaces the designer's placeholder texts, pane keys and path separator with localized
		/// values.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			navigationBarPanelReportTree.Text = Localizable.Controls.ReportMiningBrowser_navigationBarPanelReportTree_Text;
			reportTree.PathSeparator = Localizable.Controls.ReportMiningBrowser_reportTree_PathSeparator;
			toolBar1.Text = Localizable.Controls.ReportMiningBrowser_toolBar1_Text;
			navigationBar1.Text = Localizable.Controls.ReportMiningBrowser_navigationBar1_Text;
			navigationPaneReportBrowser.Key = Localizable.Controls.ReportMiningBrowser_navigationPaneReportBrowser_Key;
			navigationPaneReportBrowser.Text = Localizable.Controls.ReportMiningBrowser_navigationPaneReportBrowser_Text;
			navigationPaneExportSettings.Key = Localizable.Controls.ReportMiningBrowser_navigationPaneExportSettings_Key;
			navigationPaneExportSettings.Text = Localizable.Controls.ReportMiningBrowser_navigationPaneExportSettings_Text;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Designer layout: the tree and its toolbar sit in the first navigation pane, and the
		/// export-settings browser fills the second.
		/// </summary>
		private void InitializeComponent()
		{
			this.navigationBarPanelReportTree = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.reportTree = new Selmerel.TransferControls.TextReport.ReportMiningTree();
			this.toolBar1 = new Selmerel.IDE.SelmerelToolbar();
			this.reportExportSettingBrowser = new Selmerel.TransferControls.TextReport.ReportExportSettingBrowser();
			this.navigationBar1 = new Selmerel.IDE.SelmerelNavigationBar();
			this.navigationPaneReportBrowser = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane();
			this.navigationPaneExportSettings = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelReportTree)).BeginInit();
			this.navigationBarPanelReportTree.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).BeginInit();
			this.navigationBar1.SuspendLayout();
			this.navigationPaneReportBrowser.SuspendLayout();
			this.navigationPaneExportSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationBarPanelReportTree
			// 
			this.navigationBarPanelReportTree.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBarPanelReportTree.Controls.Add(this.reportTree);
			this.navigationBarPanelReportTree.Controls.Add(this.toolBar1);
			this.navigationBarPanelReportTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanelReportTree.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanelReportTree.Name = "navigationBarPanelReportTree";
			this.navigationBarPanelReportTree.Size = new System.Drawing.Size(321, 439);
			this.navigationBarPanelReportTree.TabIndex = 0;
			this.navigationBarPanelReportTree.Text = "navigationBarPanel1";
			// 
			// reportTree
			// 
			this.reportTree.AllowDrop = true;
			this.reportTree.BackColor = System.Drawing.SystemColors.Window;
			this.reportTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.reportTree.HideSelection = false;
			this.reportTree.Location = new System.Drawing.Point(1, 24);
			this.reportTree.MetaName = null;
			this.reportTree.MultiSelect = false;
			this.reportTree.Name = "reportTree";
			this.reportTree.NodeOrder = Selmerel.WindowsControls.NodeOrder.Mixed;
			this.reportTree.PathSeparator = ".";
			this.reportTree.ReportMiningBrowser = null;
			this.reportTree.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.reportTree.ShowCheckBoxes = false;
			this.reportTree.ShowChildNodes = true;
			this.reportTree.ShowDataTypes = true;
			this.reportTree.ShowElementNode = true;
			this.reportTree.ShowNodeToolTips = true;
			this.reportTree.Size = new System.Drawing.Size(319, 414);
			this.reportTree.TabIndex = 5;
			// 
			// toolBar1
			// 
			this.toolBar1.BackColor = System.Drawing.SystemColors.Window;
			this.toolBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar1.Location = new System.Drawing.Point(1, 1);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.Size = new System.Drawing.Size(319, 23);
			this.toolBar1.TabIndex = 4;
			this.toolBar1.Text = "toolBar1";
			// 
			// reportExportSettingBrowser
			// 
			this.reportExportSettingBrowser.AllowSkinning = true;
			this.reportExportSettingBrowser.ApplyControlFormatting = false;
			this.reportExportSettingBrowser.AutoScroll = true;
			this.reportExportSettingBrowser.BackColor = System.Drawing.SystemColors.Window;
			this.reportExportSettingBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportExportSettingBrowser.Location = new System.Drawing.Point(0, 0);
			this.reportExportSettingBrowser.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.reportExportSettingBrowser.Name = "reportExportSettingBrowser";
			this.reportExportSettingBrowser.ReportMiningBrowser = null;
			this.reportExportSettingBrowser.Size = new System.Drawing.Size(322, 464);
			this.reportExportSettingBrowser.TabIndex = 3;
			// 
			// navigationBar1
			// 
			this.navigationBar1.AutoScroll = true;
			this.navigationBar1.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBar1.Controls.Add(this.navigationPaneReportBrowser);
			this.navigationBar1.Controls.Add(this.navigationPaneExportSettings);
			this.navigationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBar1.Location = new System.Drawing.Point(0, 0);
			this.navigationBar1.Name = "navigationBar1";
			this.navigationBar1.OverflowMenuButtonVisible = false;
			this.navigationBar1.Size = new System.Drawing.Size(323, 572);
			this.navigationBar1.TabIndex = 1;
			this.navigationBar1.Text = "navigationBar1";
			// 
			// navigationPaneReportBrowser
			// 
			this.navigationPaneReportBrowser.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.navigationPaneReportBrowser.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPaneReportBrowser.Controls.Add(this.navigationBarPanelReportTree);
			this.navigationPaneReportBrowser.Key = "NavigationPaneLayout";
			this.navigationPaneReportBrowser.Location = new System.Drawing.Point(1, 26);
			this.navigationPaneReportBrowser.Name = "navigationPaneReportBrowser";
			this.navigationPaneReportBrowser.Size = new System.Drawing.Size(321, 439);
			this.navigationPaneReportBrowser.TabIndex = 5;
			this.navigationPaneReportBrowser.Text = "Model Layout";
			// 
			// navigationPaneExportSettings
			// 
			this.navigationPaneExportSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.navigationPaneExportSettings.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPaneExportSettings.Controls.Add(this.reportExportSettingBrowser);
			this.navigationPaneExportSettings.Key = "NavigationPaneExportSettings";
			this.navigationPaneExportSettings.Location = new System.Drawing.Point(119, 287);
			this.navigationPaneExportSettings.Name = "navigationPaneExportSettings";
			this.navigationPaneExportSettings.Size = new System.Drawing.Size(322, 464);
			this.navigationPaneExportSettings.TabIndex = 6;
			this.navigationPaneExportSettings.Text = "Data Export Settings";
			// 
			// ReportMiningBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.navigationBar1);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "ReportMiningBrowser";
			this.Size = new System.Drawing.Size(323, 572);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelReportTree)).EndInit();
			this.navigationBarPanelReportTree.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).EndInit();
			this.navigationBar1.ResumeLayout(false);
			this.navigationPaneReportBrowser.ResumeLayout(false);
			this.navigationPaneExportSettings.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

    }
}
