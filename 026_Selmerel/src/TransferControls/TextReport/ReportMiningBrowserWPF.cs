/*
 * Provides the docked report-mining browser: a tree of the selected report's layouts (regions) and
 * fields, plus an export settings pane, kept in step with whichever report-mining document window
 * the IDE has selected. When such a window is selected the control takes that window's report,
 * registers as its observer and listens for its selection changes; when another kind of window is
 * selected it lets go of the report and hides itself. Edits made in the tree (select, rename,
 * move) go out to the document window or report, and the report's transactions come back through
 * DocumentModified, where RefreshItems either rebuilds the tree or patches single nodes. The
 * _ModifiedByRefresh flag marks tree changes the code makes itself, so the tree event handlers
 * skip them. Export settings are built from a layout, edited in a modal action editor, stored in
 * the report's export tables, and then run as a job or previewed.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Transfer;
using Selmerel.RulesEngine;
using QuaneniaSoftware.Windows.Controls.Navigation;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.ServerManager;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls.TextReport
{
	public partial class ReportMiningBrowserWPF : BaseControl_WPF, IDocumentObserver
	{

		/// <summary>
		/// Exposed through IsObserving; it is cleared while this control pushes its own changes
		/// into the report or handles a transaction, and set again afterwards.
		/// </summary>
		private bool _IsObserving = true;
		/// <summary>
		/// True while this code changes the tree's contents or selection itself; every tree event
		/// handler returns early while it is set, so those changes are not sent back to the
		/// document window as user edits.
		/// </summary>
		private bool _ModifiedByRefresh;
		private UdDocument _Report;
		private DocumentWindowReportMiningWPF _CurrentDocumentWindow;

		public ReportMiningBrowserWPF()
			: base()
		{

			// This call is required by the designer.
			InitializeComponent();

			// Add any initialization after the InitializeComponent() call
			if (DesignMode == true)
			{
				// In the designer none of the toolbar, IDE events, timer or tree handlers are set
				// up.
				return;
			}

			// Besides filling toolBar1, this links ReportTree and the toolbar builder back to this
			// browser.
			BuildToolbar();
			IdeManager.Instance.DocumentCreated += IdeManager_DocumentCreated;
			IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
			// On each tick the toolbar's command links are re-evaluated for enabled or disabled
			// state.
			Timer.Start();
			Timer.Tick += Timer_Tick;

			// Registered on this control, so the bubbling Selected event of any TreeViewItem
			// inside it arrives here; textReportTree_AfterSelect filters out the ones it should
			// not act on.
			this.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(textReportTree_AfterSelect));
			ReportTree.MetaMoved += reportTree_MetaMoved;
			ReportTree.ItemRenamed += reportTree_ItemRenamed;
			ReportTree.FieldMoved += reportTree_FieldMoved;
			ReportTree.MouseDoubleClick += ReportTree_DoubleClick;
			ReportTree.PreviewMouseUp += ReportTree_PreviewMouseUp;
			this.navigationBar1.SelectionChanged += NavigationBar1_SelectionChanged;
		}

		/// <summary>
		/// WPF raises no Selected event when the user clicks an item that is already selected, so
		/// on mouse-up over a node item the selection handler is run directly; this makes the
		/// clicked node current in the report again. Focus is then returned to the tree.
		/// </summary>
		private void ReportTree_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (GetOrignalSource(e) is TreeViewItem source && source.DataContext is TreeViewNodeViewModel)
			{
				if (this.ReportTree.SelectedItem != null)
				{
					textReportTree_AfterSelect(sender, e);
				}

				(sender as ReportMiningTreeWPF)?.Focus();
			}
		}

		/// <summary>
		/// Walks up from the element that was hit to the nearest TreeViewItem. It uses the visual
		/// parent for Visual and Visual3D objects, because VisualTreeHelper.GetParent accepts only
		/// those, and the logical Parent for content elements such as text runs. It returns null if
		/// no TreeViewItem is found.
		/// </summary>
		private object GetOrignalSource(MouseEventArgs e)
		{
			DependencyObject originalSource = e.OriginalSource as DependencyObject;
			while (originalSource != null && !(originalSource is TreeViewItem))
			{
				if (originalSource is Visual || originalSource is System.Windows.Media.Media3D.Visual3D)
				{
					originalSource = VisualTreeHelper.GetParent(originalSource);
				}
				else
				{
					originalSource = (originalSource as FrameworkContentElement)?.Parent;
				}
			}
			return originalSource;
		}

		/// <summary>
		/// The navigation bar's selected index picks which view the current document window shows.
		/// Focus then goes back to this control.
		/// </summary>
		private void NavigationBar1_SelectionChanged(object sender, EventArgs e)
		{
			var index = ((SelmerelNavigationBarWPF)sender).SelectedIndex;
			CurrentDocumentWindow?.SwitchControl(index);

			this.Focus();
		}

		/// <summary>
		/// Set whenever a report-mining window becomes the selected document, and cleared when
		/// another kind of window is selected.
		/// </summary>
		public DocumentWindowReportMiningWPF CurrentDocumentWindow
		{
			get
			{
				return this._CurrentDocumentWindow;
			}

			set
			{
				this._CurrentDocumentWindow = value;

				if (CurrentDocumentWindow != null)
				{
					// Removing the handler before adding it means assigning the same window again
					// does not add a second CurrentInstanceChanged handler.
					this._CurrentDocumentWindow.CurrentInstanceChanged -= this.CurrentDocumentWindow_CurrentInstanceChanged;
					this._CurrentDocumentWindow.CurrentInstanceChanged += CurrentDocumentWindow_CurrentInstanceChanged;
				}
			}
		}

		/// <summary>
		/// When the window switches to another report instance, the browser takes that window's
		/// TextReport and re-registers on it.
		/// </summary>
		private void CurrentDocumentWindow_CurrentInstanceChanged(object sender, EventArgs e)
		{			
			if (CurrentDocumentWindow != null)
			{
				Report = CurrentDocumentWindow.TextReport;
				AttachReportwithBrowser();
			}
		}

		/// <summary>
		/// Called from both the selection-change path and the instance-change path. Removing the
		/// observer and the event handler before adding them keeps repeated calls for the same
		/// report from stacking handlers.
		/// </summary>
		private void AttachReportwithBrowser()
		{
			if (Report != null)
			{
				this.Report.RemoveObserver(this);
				this.Report.AddObserver(this);
				this.Report.CurrentItemSelectionChanged -=
					this._CurrentDcoumetnWindow_ItemSelectionChanged;
				this.Report.CurrentItemSelectionChanged +=
					this._CurrentDcoumetnWindow_ItemSelectionChanged;
			}
		}

		/// <summary>
		/// The setter always passes the new value to the export settings browser first, even when
		/// it is null. For null it clears the tree's context and stops. Otherwise the tree is
		/// rebuilt only when the selected IDE document is a report-mining window; if that window is
		/// in edit mode, the tree is emptied instead.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UdDocument Report
		{
			get
			{
				return _Report;
			}

			set
			{
				_Report = value;
				reportExportSettingBrowser.ReportMiningBrowser = this;
				reportExportSettingBrowser.Report = value;
				if (value == null)
				{
					ReportTree.NetContext = null;
					return;
				}

				var selectedWindow = IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF;

				if (selectedWindow is { })
				{
					if (selectedWindow.IsEditModeEnabled())
					{
						ReportTree.TreeItems.Clear();
						return;
					}

					RefreshTree(Report.CurrentLayout, Report.CurrentField);
				}
			}
		}

		/// <summary>
		/// Observer callback raised by the report for each transaction. It stamps the report's
		/// update time, then runs RefreshItems on the tree's dispatcher thread. Dispatcher.Invoke
		/// is synchronous, so the finally block resets _IsObserving only after the refresh has
		/// finished. The transaction is cast to UdDocumentTransaction, so any other transaction
		/// type throws here.
		/// </summary>
		public void DocumentModified(DocumentTransactionBase transaction)
		{
			try
			{
				_IsObserving = false;

				if (Report == null) return;

				var rdt = (UdDocumentTransaction)transaction;
				Report.UpdateDtTm = DateTime.Now;

				if (!ReportTree.Dispatcher.CheckAccess())
				{
					ReportTree.Dispatcher.Invoke(() => { this.RefreshItems(rdt); });
				}
				else
				{
					this.RefreshItems(rdt);
				}
			}
			finally
			{
				_IsObserving = true;
			}

		}

		public bool IsObserving
		{
			get { return _IsObserving; }
		}

		/// <summary>
		/// Tree drag of a field: the move is applied through the document window, with _IsObserving
		/// cleared for the duration of the call.
		/// </summary>
		private void reportTree_FieldMoved(object sender, FieldMovedArgs e)
		{
			if (_ModifiedByRefresh) return;

			_IsObserving = false;
			this.CurrentDocumentWindow.MoveField(e.Container, e.Index, e.IndexBefore);
			_IsObserving = true;
		}

		/// <summary>
		/// A rename typed into the tree is applied through the document window; the tree itself is
		/// updated later by the Rename case in RefreshItems.
		/// </summary>
		private void reportTree_ItemRenamed(object sender, ItemRenamedArgs e)
		{
			if (this._ModifiedByRefresh) return;
			this.CurrentDocumentWindow.RenameItem(e.Item, e.NewName);
		}

		private void reportTree_MetaMoved(object sender, MetaMoveArgs e)
		{
			if (this._ModifiedByRefresh) return;
			this.CurrentDocumentWindow.MoveRegion(e.Source, e.Destination);
		}

		/// <summary>
		/// Keeps the toolbar buttons matched to the current selection and document state.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(toolBar1.CommandLinks);
		}

		/// <summary>
		/// Ignored when the selection was set by code, when the event filter rejects it, or during
		/// a theme change. The report's current field and layout are cleared first. As a result, in
		/// SetCurrentItem any non-null layout counts as a change: a field node sets the layout and
		/// then the field, while a layout node sets and broadcasts the layout.
		/// </summary>
		private void textReportTree_AfterSelect(object sender, RoutedEventArgs e)
		{
			if (_ModifiedByRefresh || IsNotDuplicateTreeViewClick(e, sender) || IdeForm.IsChangingTheme) return;


			this._IsObserving = false;
			this.Report._CurrentField = null;
			this.Report.CurrentLayout = null;

			SetCurrentItem(this.ReportTree.SelectedNode);
			this._IsObserving = true;
		}

		/// <summary>
		/// Returns false, meaning the selection is handled, when the event comes from the report
		/// tree and the tree has a selected node. Otherwise it returns false only if the original
		/// source is a TreeViewItem whose Header is a node view model; every other case returns
		/// true and is ignored.
		/// </summary>
		private bool IsNotDuplicateTreeViewClick(RoutedEventArgs e, object sender)
		{
			var textreportTree = e.Source as ReportMiningTreeWPF;

			if (textreportTree == null || textreportTree.SelectedNode == null)
			{
				var tvi = e.OriginalSource as TreeViewItem;

				return !(tvi != null && tvi.Header is TreeViewNodeViewModel);
			}
			return false;
		}

		/// <summary>
		/// Double-clicking opens the field editor only for calculated fields, and only when the
		/// report has a current field and the tree has a selected node.
		/// </summary>
		private void ReportTree_DoubleClick(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			if (Report.CurrentField == null || !Report.CurrentField.IsCalculated || this.ReportTree.SelectedNode == null) return;
			EditField(this.ReportTree.SelectedNode);
		}

		private void IdeManager_DocumentCreated(object sender, DocumentWindowsEventArgs e)
		{
			if (!(e.Window is DocumentWindowReportMiningWPF change)) return;

		}


		private void BuildToolbar()
		{
			ReportTreeToolbarBuilder builder = new ReportTreeToolbarBuilder(ReportTree);
			ReportTree.ReportMiningBrowser = this;
			builder.ReportMiningBrowser = this;
			builder.BuildToolbar(toolBar1);
		}

		/// <summary>
		/// For a report-mining window, the order is: set the window, assign its report (which
		/// rebuilds the tree), register as observer, show the "ReportBrowser" dock window, then
		/// restore the window's own navigation tab. For any other window, the selection handler is
		/// removed from the old report before the references are cleared and the dock window is
		/// hidden.
		/// </summary>
		private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
		{
			if (IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF)
			{
				var current = (DocumentWindowReportMiningWPF)IdeManager.Instance.SelectedDocument;

				this.CurrentDocumentWindow = current;
				this.Report = current.TextReport;

				AttachReportwithBrowser();
				DockWindows.Activate("ReportBrowser", true);
				this.navigationBar1.SelectedIndex = current.SelectedTabIndex;
			}
			else
			{
				if (this.Report != null)
				{
					this.Report.CurrentItemSelectionChanged -=
						this._CurrentDcoumetnWindow_ItemSelectionChanged;
				}

				this.Report = null;
				this.CurrentDocumentWindow = null;
				DockWindows.Hide("ReportBrowser");
			}
		}

		/// <summary>
		/// The report can raise selection changes from any thread, so the tree selection is moved
		/// onto the UI thread.
		/// </summary>
		private void _CurrentDcoumetnWindow_ItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					this.ChangeTreeSelection(e.Layout, e.Field);
				});
			}
			else
			{
				this.ChangeTreeSelection(e.Layout, e.Field);
			}
		}

		/// <summary>
		/// When called off the UI thread, it invokes itself on the dispatcher and returns. On the
		/// UI thread the rebuild runs in this order: refill the tree from the report, reapply the
		/// saved expansion state, then select the node for the given layout or field.
		/// </summary>
		private void RefreshTree(ReportLayout layout, ReportLayoutField field)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					// Marshal and call the method again on the UI thread
					this.RefreshTree(layout, field);
				});
				return;
			}

			if (Report == null)
				return;

			this.FillTree();

			this.RefreshTreeExpansions();
			this.ChangeTreeSelection(layout, field);
		}
		public bool IsCurrentFieldHasError { get; set; }
		/// <summary>
		/// Looks up the node for the layout, or the root node when layout is null. In verification
		/// mode only that node's error markers are updated; otherwise the whole tree is rebuilt
		/// with the layout selected.
		/// </summary>
		public void FieldVerificationTreeRefresh(ReportLayout layout)
		{ 
			ObjectPath path = layout == null ? 
							new ObjectPath(this.Report.ReportLayout) : 
					ObjectPath.GetPathForObject(this.Report.ReportLayout.Meta, layout.Meta);
			TreeViewNodeViewModel node = this.ReportTree.FindNode(path);

			if (Report.IsVerificationMode)
			{
				ReportTree.ShowFieldVerificationErrorFieldInTree(node);
			}
			else
			{
				if (!ReportTree.Dispatcher.CheckAccess())
				{
					ReportTree.Dispatcher.Invoke(() =>
					{
						this.RefreshTree(layout, null);
					});
				}
				else
				{
					this.RefreshTree(layout, null);
				}
			}
		}

		public void RefreshTreeForLayout(ReportLayout layout)
		{
			this.RefreshTree(layout, null);
		}

		private void RefreshTreeExpansions()
		{
			this.ReportTree.RefreshTreeExpansions(this.ReportTree.TreeItems);
		}

		/// <summary>
		/// With no field, it selects the layout's node, or the root node when layout is null. With
		/// both a field and a layout, it looks up the layout path followed by "." and the field
		/// name; for a layout at path P and a field named Amount that is "P.Amount". A field with
		/// no layout selects nothing. If the node is not found, the tree is fully expanded and the
		/// lookup is tried once more.
		/// </summary>
		private void ChangeTreeSelection(ReportLayout layout, ReportLayoutField field)
		{
			TreeViewNodeViewModel node = null;
			if (field == null)
			{
				ObjectPath path = layout == null ? 
								new ObjectPath(this.Report.ReportLayout) : 
						ObjectPath.GetPathForObject(this.Report.ReportLayout.Meta, layout.Meta);
				node = this.ReportTree.FindNode(path);
				if (node == null)
				{
					this.ReportTree.ExpandAll();
					node = this.ReportTree.FindNode(path);
				}
			}
			else if (layout != null)
			{
				ObjectPath path = ObjectPath.GetPathForObject(this.Report.ReportLayout.Meta, layout.Meta);
				node = this.ReportTree.FindNode(path + "." + field.Name);
				if (node == null)
				{
					this.ReportTree.ExpandAll();
					node = this.ReportTree.FindNode(path + "." + field.Name);
				}
			}
			if (node != null)
			{
				this.SetSelectedNode(node);
			}
		}

		/// <summary>
		/// The flag is set around the assignment so that handlers checking it ignore any selection
		/// events raised while the node changes. The assignment itself is marshalled to the tree's
		/// dispatcher when needed.
		/// </summary>
		private void SetSelectedNode(TreeViewNodeViewModel currentNode)
		{
			this._ModifiedByRefresh = true;

			if (!ReportTree.Dispatcher.CheckAccess())
			{
				ReportTree.Dispatcher.Invoke(() => this.ReportTree.SelectedNode = currentNode);
			}
			else
			{
				this.ReportTree.SelectedNode = currentNode;
			}

			this._ModifiedByRefresh = false;
		}

		/// <summary>
		/// Marks verification errors on the node for this layout, then recurses into each
		/// referenced layout and then each child layout. This covers the whole subtree below the
		/// layout.
		/// </summary>
		private void RefreshFieldVerificationErrorInTree(ReportLayout layout)
		{
			ObjectPath path = layout == null
				? new ObjectPath(this.Report.ReportLayout)
				: ObjectPath.GetPathForObject(this.Report.ReportLayout, layout);
			TreeViewNodeViewModel node = this.ReportTree.FindNode(path);
			ReportTree.ShowFieldVerificationErrorFieldInTree(node);
			foreach (ReportLayout currentLayout in layout.Referenced)
			{
				this.RefreshFieldVerificationErrorInTree(currentLayout);
			}
			foreach (ReportLayout current in layout.Children)
			{
				this.RefreshFieldVerificationErrorInTree(current);
			}
		}

		/// <summary>
		/// Sorting is done entirely by the report; this method does not touch the tree.
		/// </summary>
		public void SortTree()
		{
			Report.SortReportLayout();
		}

		/// <summary>
		/// Light update used when a region edit asks for no tree refresh. It resets the root node's
		/// header from the root layout's name, which assumes the tree has at least one item. It
		/// then swaps the new layout into its matching object node without rebuilding anything.
		/// </summary>
		private void UpdateNodeMeta(ReportLayout layout)
		{
			if (layout == null)
				return;

			var path = ObjectPath.GetPathForObject(this.Report.ReportLayout.Meta, layout.Meta);

			ReportTree.TreeItems[0].HeaderText = Report.ReportLayout.Meta.Name;

			if (ReportTree.FindNode(path) is ObjectNode node)
			{
				node.UpdateMeta(layout);
			}
		}

		/// <summary>
		/// Transactions from any document other than the bound report are ignored. For the rest,
		/// _ModifiedByRefresh stays set while the tree is rebuilt or patched, so the tree's own
		/// events are not sent back as edits. Each action type is mapped either to a full
		/// RefreshTree or to a single-node update.
		/// </summary>
		private void RefreshItems(UdDocumentTransaction rdt)
		{
			if (Report == null || !ReferenceEquals(Report, rdt.Document)) return;
			this._ModifiedByRefresh = true;

			var field = rdt.Current.Field;
			switch (rdt.ActionType)
			{
				case UdActionType.Selected:
					RefreshTree(Report.CurrentLayout, field);
					break;
				// The selected field node is updated in place. The whole tree is rebuilt only when
				// the composite type, the value-if-null or the default value differs between the
				// before and current states.
				case UdActionType.EditField:
					RefreshNode(rdt.Current.Field);
					if (rdt.Before.Field.FieldDataType != rdt.Current.Field.FieldDataType)
					{
						RefreshNode(rdt.Current.Field);
					}

					if (rdt.Before.Field.CompositeType != rdt.Current.Field.CompositeType
					 || rdt.Before.Field.ValueIfNull != rdt.Current.Field.ValueIfNull
					 || rdt.Before.Field.DefaultValue != rdt.Current.Field.DefaultValue)
					{
						RefreshTree(Report.CurrentLayout, field);
					}
					break;

				// A region edit rebuilds the tree unless the transaction suppresses that; in
				// verification mode the error markers are then redrawn from the edited layout
				// down.
				case UdActionType.EditRegion:
					if (!rdt.SuppressTreeRefresh)
					{
						RefreshTree(Report.CurrentLayout, null);
						if (Report.IsVerificationMode)
						{
							RefreshFieldVerificationErrorInTree(rdt.Current.Layout);
						}
					}
					else
					{
						UpdateNodeMeta(rdt.Current.Layout);
					}
					break;

				// These structural changes rebuild the tree and select the current layout, not a
				// field.
				case UdActionType.AddField:
				case UdActionType.DeleteField:
				case UdActionType.DeleteRegion:
				case UdActionType.AddRegion:
				case UdActionType.ChangeToAppend:
				case UdActionType.ChangeToData:
					RefreshTree(Report.CurrentLayout, null);
					break;

				// Changing a region's collection flag changes the shape of the tree, so it
				// rebuilds; other property changes only patch the selected object node.
				case UdActionType.RegionPropChange:
					if (rdt.Current.Properties.IsCollection != rdt.Before.Properties.IsCollection)
					{
						RefreshTree(Report.CurrentLayout, null);
					}
					else
					{
						RefreshNode(Report.CurrentLayout);
					}
					break;
				// Looks up the renamed member by its new name in the layout at the current path:
				// an element gives the field, a referenced member gives that layout, and anything
				// else is taken as a child layout. field still holds rdt.Current.Field unless it
				// is overwritten here. The old node is found by the old path plus "." plus the old
				// name and renamed in place, then the tree is rebuilt.
				case UdActionType.Rename:
					ReportLayout currentLayout = Report.GetLayout(rdt.Current.Path);

					if (currentLayout.GetMemberType(rdt.Current.Name) == MemberType.Element)
					{
						field = (ReportLayoutField)currentLayout.Fields[rdt.Current.Name];
					}
					else if (currentLayout.GetMemberType(rdt.Current.Name) == MemberType.Referenced)
					{
						currentLayout = (ReportLayout)currentLayout.Referenced[rdt.Current.Name];
					}
					else
					{
						currentLayout = (ReportLayout)currentLayout.Children[rdt.Current.Name];
					}

					if (field == null)
					{
						this.RenameLayoutNode(rdt.Before.Path + "." + rdt.Before.Name, currentLayout);
					}
					else
					{
						this.RenameElementNode(rdt.Before.Path + "." + rdt.Before.Name, field);
					}
					RefreshTree(Report.CurrentLayout, Report.CurrentField);
					break;
				// Assigning the report again makes the export settings browser reload its list.
				case UdActionType.AddExportSetting:
				case UdActionType.DeleteExportSetting:
				case UdActionType.EditExportSetting:
					this.reportExportSettingBrowser.Report = Report;
					break;
				case UdActionType.MoveField:
					RefreshTree(Report.CurrentLayout, null);
					break;
			}

			this._ModifiedByRefresh = false;
		}

		/// <summary>
		/// Finds the node under its old path and gives it the new field and name. It does nothing
		/// if that node is not found.
		/// </summary>
		private void RenameElementNode(string oldName, ReportLayoutField field)
		{
			Selmerel.BaseControls.ElementNode node = this.ReportTree.FindNode(oldName) as Selmerel.BaseControls.ElementNode;
			if (node != null)
			{
				node.Meta = field;
				node.HeaderText = field.Name;
			}
		}

		private void RenameLayoutNode(string oldName, ReportLayout layout)
		{
			ObjectNode objectNode = this.ReportTree.FindNode(oldName) as ObjectNode;
			if (objectNode != null)
			{
				objectNode.Meta = layout;
				objectNode.HeaderText = layout.Name;
			}
		}

		/// <summary>
		/// Applies only when the field belongs to the current layout and an element node is
		/// selected. It swaps the new field into the node, re-runs verification and the error
		/// display, and resets the header to the field name and the description to the data type in
		/// parentheses, such as "(X)" for data type X.
		/// </summary>
		private void RefreshNode(ReportLayoutField field)
		{
			if (!field.Layout.LayoutMatches(this.Report.CurrentLayout))
				return;

			if (!(this.ReportTree.SelectedNode is Selmerel.BaseControls.ElementNode))
				return;

			var selectedNode = this.ReportTree.SelectedNode as Selmerel.BaseControls.ElementNode;
			var currentMeta = selectedNode.Meta;
			selectedNode.Meta = field;
			ReportTree.VerifyAndShowError(this.ReportTree.SelectedNode);
			ReportTree.ShowFieldVerificationErrorFieldInTree(this.ReportTree.SelectedNode);
			this.ReportTree.SelectedNode.HeaderText = field.Name;
			this.ReportTree.SelectedNode.DescText = "(" + field.DataType + ")";
		}

		/// <summary>
		/// After swapping the new layout into the selected object node, it compares child counts.
		/// For example, a node with 3 children whose layout now has 2 fields, 1 referenced layout
		/// and 1 child (4 in all) triggers a rebuild. The header is rewritten only when its text
		/// differs from the layout name.
		/// </summary>
		private void RefreshNode(ReportLayout layout)
		{
			if (!(this.ReportTree.SelectedNode is ObjectNode))
				return;

			var selectedNode = this.ReportTree.SelectedNode as ObjectNode;
			var currentMeta = selectedNode.Meta;
			selectedNode.Meta = layout;

			if (this.ReportTree.SelectedNode.TreeItems.Count !=
				layout.Fields.Count + layout.Referenced.Count + layout.Children.Count)
			{
				this.RefreshTree(layout, null);
			}

			if (this.ReportTree.SelectedNode.Text == layout.Name)
				return;

			this.ReportTree.SelectedNode.HeaderText = layout.Name;
		}

		/// <summary>
		/// A new interpreter declares the root layout's meta under its own name, and its context
		/// becomes the tree's new source.
		/// </summary>
		private void FillTree()
		{
			var interpreter = new NetInterpreter();
			interpreter.Declare(Report.ReportLayout.Meta.Name, this.Report.ReportLayout.Meta, true);
			this.ReportTree.NetContext = interpreter.Context;
		}

		/// <summary>
		/// Sets _ModifiedByRefresh so the report's resulting selection events do not move the tree
		/// again. A layout node (field is null) always sets and broadcasts the layout, even when it
		/// is already current. A field node sets the layout without broadcasting, but only when it
		/// changed.
		/// </summary>
		private void SetCurrentItem(TreeViewNodeViewModel node)
		{
			this._ModifiedByRefresh = true;

			var layout = GetLayout(node);
			var field = GetField(node);
			
			//If no tree view node is selected, the this.Report shouldn't be set to null
			//when any udDocument button is clicked, this function is called with no selected node which clears current layout, field & container
			if (this.Report != null)
			{
				if (Report.CurrentLayout != layout)
				{
					if (field != null)
						Report.CurrentLayout = layout;
					else
						Report.SetCurrentLayoutAndBroadcast(layout);
				}
				else if (field == null)
				{
					Report.SetCurrentLayoutAndBroadcast(layout);
				}

				//Setting the field after setting the correct layout because setting the field internally sets the layout
				//this will fix the context sensitive button enable / disable issue
				if (field != null)
				{
					Report.CurrentField = field;
				}

				this._ModifiedByRefresh = false;
			}
		}

		/// <summary>
		/// An element node yields its parent object node's layout, and an object node yields its
		/// own; any other node yields null.
		/// </summary>
		private ReportLayout GetLayout(TreeViewNodeViewModel node)
		{
			ReportLayout layout = null;
			if (node is Selmerel.BaseControls.ElementNode)
			{
				layout = ((ObjectNode)node.ParentNode).Meta as ReportLayout;
			}
			else if (node is ObjectNode)
			{
				layout = ((ObjectNode)node).Meta as ReportLayout;
			}
			return layout;
		}

		/// <summary>
		/// Only element nodes yield a field; every other node returns null. When the node text
		/// contains "$", the part before it (for example "Total" from "Total$1") names a sibling
		/// node whose field is used. The field is then looked up by index in the layout resolved
		/// from the root meta. For index 2, a layout with 5 fields returns its element at 2, while
		/// a layout with only 2 fields falls back to the node's own field.
		/// </summary>
		private ReportLayoutField GetField(TreeViewNodeViewModel node)
		{
			ReportLayoutField currentField = null;
			ReportLayoutField selectedField = null;

			if (node is Selmerel.BaseControls.ElementNode)
			{
				var elementNode = (Selmerel.BaseControls.ElementNode)node;
				//this means that text is something like Name (OtherLayout.OtherName)
				//$ is not allowed as field name
				if (elementNode.Text.Contains("$"))
				{
					var selectedFieldName = elementNode.Text.Substring(0, elementNode.Text.IndexOf('$'));
					foreach (var virtualFieldNode in elementNode.ParentNode.TreeItems)
					{
						if (virtualFieldNode.Text == selectedFieldName)
						{
							currentField = ((Selmerel.BaseControls.ElementNode)virtualFieldNode).Meta as ReportLayoutField;
						}
					}
				}
				else
				{
					currentField = elementNode.Meta as ReportLayoutField;
				}

				var layout = this.GetLayout(elementNode);
				var sourceLayout = (ReportLayout)ObjectPath.GetPathForObject(this.Report.ReportLayout.Meta, layout.Meta).Meta;

				if (sourceLayout != null && sourceLayout.Fields.Count > currentField.Index)
				{
					selectedField = (ReportLayoutField)sourceLayout.GetElementAt(currentField.Index);
				}
				else
				{
					selectedField = currentField;
				}
			}

			return selectedField;
		}

		/// <summary>
		/// The node-based commands below follow one pattern: resolve the node's layout or field,
		/// and do nothing when there is no current document window or nothing is resolved.
		/// </summary>
		internal void AddCalculatedField(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				this.CurrentDocumentWindow.AddCalculatedFied(layout);
			}
		}

		internal void EditField(TreeViewNodeViewModel node)
		{
			var field = this.GetField(node);

			if (CurrentDocumentWindow != null && field != null)
			{
				CurrentDocumentWindow.EditField(field);
			}
		}

		internal void DeleteField(TreeViewNodeViewModel node)
		{
			var field = this.GetField(node);

			if (this.CurrentDocumentWindow != null && field != null)
			{
				this.CurrentDocumentWindow.DeleteField(field);
			}
		}

		internal void DeleteRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				this.CurrentDocumentWindow.DeleteRegion(layout);
			}
		}

		/// <summary>
		/// The layout here, as in the header, footer, append and container commands, is only
		/// checked for null and is not passed on to the window.
		/// </summary>
		internal void AddDataRegionSingle(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddDataRegion(false);
			}
		}

		internal void AddAutoLayoutRegion()
		{
			CurrentDocumentWindow.AutoGenerateLayout();
		}
		internal void AddDataRegionMultiple(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddDataRegion(true);
			}
		}

		internal void AddDataRegionMultiple(ReportLayout layout)
		{
			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddDataRegion(true);
			}
		}

		internal void AddHeaderRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddHeaderRegion();
			}
		}

		internal void AddFooterRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddFooterRegion();
			}
		}

		internal void AddAppendRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddAppendRegion();
			}
		}

		/// <summary>
		/// These two commands go straight to the report rather than the window; RefreshItems
		/// rebuilds the tree for ChangeToAppend and ChangeToData transactions.
		/// </summary>
		internal void ChangeToAppendRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this._Report != null && layout != null)
			{
				_Report.ChangeToAppendRegion(layout);
			}
		}

		internal void ChangeToDataRegion(TreeViewNodeViewModel node)
		{
			var layout = this.GetLayout(node);

			if (this._Report != null && layout != null)
			{
				_Report.ChangeToDataRegion(layout);
			}
		}

		internal void EditRegion(TreeViewNodeViewModel node)
		{
			var layout = GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.EditRegion(layout);
			}
		}

		internal void AddContainerRegion(TreeViewNodeViewModel node)
		{
			var layout = GetLayout(node);

			if (this.CurrentDocumentWindow != null && layout != null)
			{
				CurrentDocumentWindow.AddContainerRegion(false);
			}
		}

		/// <summary>
		/// Builds a destination for the node's layout and opens it in the action editor; anything
		/// other than OK leaves the report unchanged. The editor's TaskItem is appended at the end
		/// of the export tables (at index Count) and the export list is reloaded. When run is true
		/// the export starts at once, and the export settings pane is brought forward.
		/// </summary>
		internal void AddExportsetting(TreeViewNodeViewModel node, bool run = false, UdExportOutputType exportType = UdExportOutputType.Excel)
		{
			var layout = GetLayout(node);
			if (layout != null)
			{
				var destination = this.CreateDestAction(exportType, layout);

				var editor = CreateEditorForm(destination);

				if (editor.ShowDialog() != true)
					return;

				destination = editor.TaskItem;
				this.Report.AddExportTable(destination, this.Report.ExportTables.Count);

				this.reportExportSettingBrowser.Report = Report;
				if (run)
					this.Export(destination);

				navigationBar1.SelectedItem = this.navigationPaneExportSettings;
			}	
		}

		/// <summary>
		/// Creates a modal 800x600 editor centred on screen, using the action template's image as
		/// its icon. Its OK and Cancel handlers set DialogResult, which is what ShowDialog returns
		/// to the callers.
		/// </summary>
		private ActionEditorFormWPF CreateEditorForm(FlowDocumentItemAction destination)
		{
			ActionEditorFormWPF editor = new ActionEditorFormWPF(new DiagramViewVisualMonitorWpf())
			{
				Icon = IconManager.MakeIcon((ImageSource)destination.ActionTemplate.Image, 16, true),
				TaskItem = destination,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Width = 800,
				Height = 600
			};

			editor.OKClicked += EditorFormWPF_OKClicked;
			editor.CancelClicked += EditorFormWPF_CancelClicked;

			return editor;
		}

		private void EditorFormWPF_OKClicked(object sender, EventArgs e)
		{
			CloseEditorForm(sender, true);
		}

		private void EditorFormWPF_CancelClicked(object sender, EventArgs e)
		{
			CloseEditorForm(sender, false);
		}

		private void CloseEditorForm(object sender, bool isOkClicked)
		{
			if (sender is ActionEditorFormWPF form)
			{
				form.DialogResult = isOkClicked;
				form.Close();
			}
		}
		private FlowDocumentItemAction CreateDestDocument(ReportLayout layout)
		{
			var exportLayout = Report.BuildExportLayout(layout);
			var alias = 1;
			var tableName = layout.Name + "_Export";
			while (Report.ExportTables.Contains(tableName))
			{
				var name = tableName.Contains("_") ? tableName.Substring(0, tableName.IndexOf('_')) : tableName;
				var addition = "_" + alias++;
				tableName = name + addition;
			}

			exportLayout.Name = tableName;
			return Report.BuildDestination("",exportLayout, UdExportOutputType.File);
		}
		/// <summary>
		/// Picks a table name not yet in the export tables. For layout "Orders", if "Orders_Export"
		/// is taken it tries "Orders_1", then "Orders_2", and so on. The base is the text before
		/// the first underscore, so layout "Sales_Data" goes from "Sales_Data_Export" to "Sales_1".
		/// Database destinations also get connection and table defaults.
		/// </summary>
		private FlowDocumentItemAction CreateDestAction(UdExportOutputType exportType, ReportLayout layout)
		{
			var exportLayout = Report.BuildExportLayout(layout);
				
			var alias = 1;
			var tableName = layout.Name + "_Export";
			while (Report.ExportTables.Contains(tableName))
			{
				var name = tableName.Contains("_") ? tableName.Substring(0, tableName.IndexOf('_')) : tableName;
				var addition = "_" + alias++;
				tableName = name + addition;
			}

			exportLayout.Name = tableName;
			var destinationAction = Report.BuildDestination("", exportLayout, exportType);
			if (exportType == UdExportOutputType.Database)
			{
				SetDatabaseActionProperties(exportLayout, destinationAction);
			}

			return destinationAction;
		}

		/// <summary>
		/// Uses the most recently used default connection, or a new DatabaseInfo when there is
		/// none; outside server mode the provider list is limited to the supported providers. The
		/// writer is set to create a new table named after the export layout, with the same
		/// TableInfo assigned to both the writer options and their DbInfo. ItemData must be a
		/// database destination, or the cast throws.
		/// </summary>
		private static void SetDatabaseActionProperties(UdExportTableLayout exportLayout,
			FlowDocumentItemAction destinationAction)
		{
			var dbInfo = DefaultManager.GetDefaultDbInfo(DefaultManager.ConnectionMru) ?? new DatabaseInfo();

			if (!JaldaLinContext.IsServer)
			{
				dbInfo.providerFilter = Selmerel.Core.Common.GetFilterForSupportedProviders();
			}

			var itemData = (DataflowItemDataDestinationDatabase)destinationAction.ItemData;
			itemData.DbInfo = dbInfo;
			itemData.DbWriterOptions.CreateNewTable = true;
			itemData.DbWriterOptions.DbInfo.TableInfo =
				itemData.DbWriterOptions.TableInfo = new TableInfo(exportLayout.Name);
		}

		/// <summary>
		/// The setting is found by its index in the report's export tables before deletion, and the
		/// export list is then reloaded.
		/// </summary>
		internal void RemoveExportSetting(FlowDocumentItemAction exportSetting)
		{
			int index = this.Report.ExportTables.IndexOf(exportSetting);

			this.Report.DeleteExportTable(index);
			this.reportExportSettingBrowser.Report = this.Report;
		}

		/// <summary>
		/// Editing works on an XML-serialized clone, so Cancel leaves the stored setting untouched.
		/// On accept, the edited item replaces the original at the original's index.
		/// </summary>
		internal void EditExportsetting(FlowDocumentItemAction exportSetting)
		{
			var clone = XmlConverter.CloneWithXmlSerialization(exportSetting);

			//Deep clone does not work because the code in the action edit form assumes taskItem is serializable
			//and sets a monitor, which does not make sense here

			var editor = CreateEditorForm(clone);
			if (editor.ShowDialog() == false)
				return;

			int index = this.Report.ExportTables.IndexOf(exportSetting);

			Report.EditExportTable(index, editor.TaskItem);
			this.reportExportSettingBrowser.Report = this.Report;
		}

		/// <summary>
		/// A modified document is saved first. An untitled one shows a validation message before
		/// Save is attempted, and a failed or cancelled save stops the export. When the server is
		/// not embedded, the window must support remote preview. The job's file path falls back to
		/// the window text when there is no file name.
		/// </summary>
		internal void Export(FlowDocumentItemAction action)
		{
			if (CurrentDocumentWindow.IsDirty)
			{
				if (string.IsNullOrEmpty(CurrentDocumentWindow.FilePath))
				{
					InfoBoxWPF.ShowValidation(Localizable.Messages.YouMustSaveTheReportModelBeforeRunningTheExport1.Text);
				}

				if (!CurrentDocumentWindow.Save())
					return;
			}

			if (!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) && !CurrentDocumentWindow.CanPreviewRemotely())
			{
				InfoBoxWPF.ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
				return;
			}

			string filePath = CurrentDocumentWindow.FileName;
			if (string.IsNullOrEmpty(filePath))
			{
				filePath = CurrentDocumentWindow.Text;
			}

			var flowDocument = this.CreateDocument(action);

			this.RunExportJob(filePath, flowDocument);
		}

		/// <summary>
		/// The export document is built from an XML-serialized clone of the report rather than the
		/// live one, in export mode and without a log file.
		/// </summary>
		private FlowDocument CreateDocument(FlowDocumentItemAction action)
		{
			var clone = XmlConverter.CloneWithXmlSerialization(Report);
			var flowDocument = clone.BuildExportDocument(new ExportConfiguration()
			{
				Action = action,
				FilePath = CurrentDocumentWindow.FilePath,
				ExportMode = true,
				AddLogFile = false
			});

			SetDocumentName(flowDocument);
			return flowDocument;
		}

		/// <summary>
		/// Wraps the document and path in job settings, creates the job and starts it with
		/// monitoring.
		/// </summary>
		private void RunExportJob(string filePath, FlowDocument document)
		{
			var arguments = new JobSettings
			{
				Document = document,
				FilePath = filePath
			};

			var job = LorlaviaArchive.CreateJob(arguments);
			TransferStarter.StartAndMonitor(job);
		}

		/// <summary>
		/// File-backed windows supply their FilePath, and other windows their FileName. The name
		/// becomes the project-relative path, or the window's text when there is no project
		/// controller or the relative path is blank.
		/// </summary>
		private void SetDocumentName(DataflowDocument document)
		{
			string docPath;
			if (IdeManager.Instance.SelectedDocument is DocumentWindowFileWPF selectedDocument)
			{
				docPath = selectedDocument.FilePath;
			}
			else
			{
				docPath = IdeManager.Instance.SelectedDocument.FileName;

			}

			var relativePath = JaldaLinContext.Client.ProjectController?.GetRelativePath(docPath);
			document.Name = string.IsNullOrWhiteSpace(relativePath) ? IdeManager.Instance.SelectedDocument.Text : relativePath;
		}

		/// <summary>
		/// Unlike Export, preview never saves: a modified document is refused with a message. The
		/// document is built from the live report and shown in a "DataPreview" tab labelled with
		/// the Dest string. Nothing is shown if that dock window is missing, and any exception is
		/// reported in an error box.
		/// </summary>
		internal void PreviewExport(FlowDocumentItemAction action)
		{
			if (CurrentDocumentWindow.IsDirty)
			{
				InfoBoxWPF.ShowValidation(Localizable.Messages.YouMustSaveTheReportModelBeforePreviewingTheExport.Text);
				return;
			}

			if (!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) && !CurrentDocumentWindow.CanPreviewRemotely())
			{
				InfoBoxWPF.ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
				return;
			}

			try
			{
				var flowDocument = Report.BuildExportDocument(new ExportConfiguration
				{
					Action = action,
					FilePath = CurrentDocumentWindow.FilePath,
					ExportMode = true
				});

				var tabLabel = Localizable.Strings.Dest;

				var previewer = ((DataPreviewTabControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPreview"))?.CreateControlIfNotExist(flowDocument.Name, tabLabel);

				if (previewer != null)
				{
					previewer.ShowData(flowDocument, tabLabel, DataPreviewType.Preview);
					IdeManager.Instance.ActivateDockableWindow("DataPreview");
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		protected override void OnKeyDown(KeyEventArgs evt)
		{
			base.OnKeyDown(evt);
			if (evt.Key == Key.F1)
			{
				ShowHelp();
			}
		}

		/// <summary>
		/// Opens a browser document at the "ReportMining" help page, or at the generic help page
		/// when no tag map is found. Its title is formatted from this control's Name.
		/// </summary>
		private void ShowHelp()
		{
			HelpTagMap tagMap = HelpTagManager.Instance.HelpTagMaps["ReportMining"];
			string url = tagMap == null ? UserOptions.Instance.GenericHelpPage : tagMap.ReadMoreUrl;
			var document = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowBrowserBaseWPF), true);
			document.HomeUri = new Uri(url, UriKind.Absolute);
			document.Text = string.Format(Localizable.Strings.ReportMinerHelpP01, this.Name);
		}

		/// <summary>
		/// Puts ReportTree back at the top of its panel, marked as a model layout, if it was
		/// removed; otherwise it does nothing.
		/// </summary>
		public void ResetTree()
		{
			if (!this.navigationBarPanelReportTree.Children.Contains(this.ReportTree))
			{
				this.ReportTree.IsModelLayout = true;
				this.navigationBarPanelReportTree.Children.Insert(0, this.ReportTree);
			}
		}

		/// <summary>
		/// The tree's path separator comes from localized resources along with the captions, so it
		/// can differ between languages.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			ReportTree.PathSeparator = Localizable.Controls.ReportMiningBrowser_reportTree_PathSeparator;
			toolBar1.Text = Localizable.Controls.ReportMiningBrowser_toolBar1_Text;
			navigationBar1.Title = Localizable.Controls.ReportMiningBrowser_navigationBar1_Text;
			navigationPaneReportBrowser.Header = Localizable.Controls.ReportMiningBrowser_navigationPaneReportBrowser_Text;
			navigationPaneExportSettings.Header = Localizable.Controls.ReportMiningBrowser_navigationPaneExportSettings_Text;
		}
	}
}
