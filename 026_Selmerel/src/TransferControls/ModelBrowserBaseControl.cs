/*
 * Shows the current data model as a tree and keeps that tree in step with the document. It
 * subscribes to the IDE's selected-document change, and subclasses fill in FillBrowser,
 * BuildToolbar, GoToSelectedTable and GetEntityNode. As an IDocumentObserver, it receives
 * DocumentModified, moves the work to the UI thread and replays each transaction item onto the
 * tree as an add, remove, update or rename before one refresh. A search box filters the tree after
 * a typing delay, while a progress bar runs a marquee between the first keystroke and the filter.
 * The search handlers are detached and reattached around group-by changes and filter-bar resets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuaneniaSoftware.ComponentModel;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls
{
	public partial class ModelBrowserBaseControl : BaseUserControl, IDocumentObserver
	{
		public bool LoadOnce = false;

		public DocumentWindowDataModelBase CurrentDocument { get; set; }

		public IIdeManager IdeManager => Selmerel.IDE.IdeManager.Instance;

		public ModelBrowserBaseTree Tree { get; set; }

        public string SelectedNodeText => Tree?.SelectedNode?.Text;

		public TreeNode SelectedNode => Tree?.SelectedNode;

		/// <summary>
		/// For an element node the owning entity is its parent; any other selected node is returned
		/// as it is, and the result is null when there is no tree or no selection.
		/// </summary>
		public TreeNode EntityNode => Tree?.SelectedNode is ElementNode ? Tree?.SelectedNode?.Parent : Tree?.SelectedNode;

		public bool IsObserving => CurrentDocument != null;

        public ModelBrowserBaseControl()
		{
			InitializeComponent();

			if (DesignMode)
			{
				return;
			}

            Visible = false;

            BuildToolbar();

            // The handler refills the browser and resets the filter bar each time the IDE switches
            // documents.
            IdeManager.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;

            //double buffering to stop flickering while updating nodes
            int exStyle = NativeWinAPI.GetWindowLong(panelTree.Handle, NativeWinAPI.GWL_EXSTYLE);
            // The composited flag is ORed into the panel's existing extended style, so its other
            // style bits are kept.
            exStyle |= NativeWinAPI.WS_EX_COMPOSITED;
            NativeWinAPI.SetWindowLong(panelTree.Handle, NativeWinAPI.GWL_EXSTYLE, exStyle);
        }

        
        /// <summary>
        /// A group-by change empties the search box while the handlers are detached, so clearing
        /// the text does not run them, and then reattaches them.
        /// </summary>
        private void Tree_TreeGroupByChanged(object sender, EventArgs e)
		{
            ClearSearchFilter();
            
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping += searchTextBox_StartTyping;
		}

        /// <summary>
        /// Leaves the search handlers detached; callers reattach them when filtering should resume.
        /// </summary>
        private void ClearSearchFilter()
        {
            searchTextBox.DelayedTextChanged -= searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping -= searchTextBox_StartTyping;
            searchTextBox.Clear();
        }

        protected void DataModelBrowserTreeDoubleClick(object sender, EventArgs e)
		{
			if (Tree.SelectedNode is EntityNode)
			{
				GoToSelectedTable();
			}
		}

		protected void DataModelBrowserTreeNodeClick()
		{
            List<string> tableNames = new List<string>();

            // Every selected node's text is collected as a table name, so a selected element node
            // contributes its own text too.
            foreach (TreeNode node in Tree.SelectedNodesCollection)
            {
                tableNames.Add(node.Text);
            }

            RefreshEnabledDisabled();

            DocumentWindowDataModelBase documentWindowDataModelDummy = CurrentDocument;

            // The diagram selection follows only when the current document's view is a
            // DiagramViewDataModelBase; with no current document, nothing is selected.
            if (documentWindowDataModelDummy?.DiagramView is DiagramViewDataModelBase diagram)
            {
                diagram.SelectMultipleNodes(tableNames);
            }
        }

		protected virtual void GoToSelectedTable()
		{
		}

		protected virtual void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
		{
			FillBrowser();
			ShowHideFilterBar();
		}

		protected virtual void Tree_ElementsAdding(DataModelBrowserTreeEventArgs args)
		{
			var action = args.Action;
            var entityNode = args.EntityNode;

            // empty table or table that is not loaded with child elements
            if (action.OutboundMeta is not { } outbound)
                return;

            for (var i = 0; i < outbound.Elements.Count; i++)
			{
				// Elements without a key are skipped, so only IMetaElementWithKey items become
				// ElementNodes.
				if (outbound.Elements[i] is not IMetaElementWithKey element)
                    continue;

				// The entity node is selected again before each element is added under it.
				Tree.SelectTreeNode(entityNode);
				entityNode.Nodes.Add(new ElementNode(Tree.CurrentDataModelDocument, action, element));
			}
		}

		protected virtual void FillBrowser()
		{
		}

		public virtual void SetConnectionText()
		{
		}

		protected virtual bool IsValidDocument() =>
			IdeManager.SelectedDocument is DocumentWindowPersistableBase;

		protected virtual void BuildToolbar()
		{
		}

		protected virtual void BuildBrowserToolBar()
		{
		}

		protected void ClearToolbar()
		{
			toolbarDatamodelBrowser.CommandLinks.Clear();
		}

		public void RefreshEnabledDisabled()
		{
			IdeManager.RefreshEnabledDisabled(toolbarDatamodelBrowser.CommandLinks);

			toolbarDatamodelBrowser.Refresh();
		}

		public void DocumentModified(DocumentTransactionBase baseTransaction)
		{
			InitDocumentModified(baseTransaction);
		}

		private delegate void DocumentModifiedDelegate(DocumentTransactionBase baseTransaction);

		private void InitDocumentModified(DocumentTransactionBase baseTransaction)
		{
			// Document changes can arrive off the UI thread; Invoke runs the handler synchronously
			// on the control's thread before this method returns.
			if (InvokeRequired)
			{
				Invoke(new DocumentModifiedDelegate(PerformDocumentModified), baseTransaction);
				return;
			}

			PerformDocumentModified(baseTransaction);
		}

		private void PerformDocumentModified(DocumentTransactionBase baseTransaction)
		{
			// Every transaction reaching this observer must be a FlowDocumentTransaction, or the
			// cast throws InvalidCastException.
			var transaction = (FlowDocumentTransaction)baseTransaction;

			for (var i = 0; i < transaction.Items.Count; i++)
			{
				var item = transaction.Items[i];
				// An item with a current action takes the add, remove or update path even if its
				// value is a PropertyChange; only items without an action reach the rename path.
				if (item.Current.Action != null)
				{
					PerformActionAction(item);
				}
				else if (item.Value is PropertyChange)
				{
					PerformPropertyChangeAction(item);
				}
			}

			// The view is refreshed once after all items are replayed, not once per item.
			Tree.RefreshView();

			SetConnectionText();
		}

		/// <summary>
		/// Each branch finds the entity node through the overridable GetEntityNode, which returns
		/// null in this class; updates pass both the before and the after action.
		/// </summary>
		private void PerformActionAction(TransactionItem item)
		{
			if (item.ActionType == TransactionActionType.Add)
			{
				var itemAction = (FlowDocumentItemAction)item.Value;
				Tree.AddToTree(itemAction, GetEntityNode(itemAction.ItemData));
			}
			else if (item.ActionType == TransactionActionType.Remove)
			{
				var itemAction = (FlowDocumentItemAction)item.Value;
				Tree.RemoveFromTree(itemAction, GetEntityNode(itemAction.ItemData));
			}
			else if (item.ActionType == TransactionActionType.Update)
			{
				var actionBefore = (FlowDocumentItemAction)item.ValueBefore;
				var action = (FlowDocumentItemAction)item.Value;
				Tree.UpdateOnTree(actionBefore, action, GetEntityNode(action.ItemData));
			}
		}

		private void PerformPropertyChangeAction(TransactionItem item)
		{
			// Only items of the PropertyChange action type rename a node; other action types
			// carrying a PropertyChange value are ignored.
			if (item.ActionType == TransactionActionType.PropertyChange)
			{
				var action = (PropertyChange)item.Value;

				Tree.RenameOnTree(action);
			}
		}

		private void ShowHideFilterBar()
		{
			searchTextBox.Visible = true;

            // Clearing detaches the search handlers, and they are reattached below only for a
            // multi-select tree, so a single-select tree shows a search box that does not filter.
            ClearSearchFilter();

            textboxTitle.Visible = true;

			if (Tree != null)
			{
				if (Tree.MultiSelect)
				{
					searchTextBox.BringToFront();
                    // A multi-select tree waits 1000 ms after the last keystroke, instead of the
                    // 500 ms set in the designer.
                    searchTextBox.MinimumWaitAfterLastKeystroke = 1000;
                    searchTextBox.StartTyping += searchTextBox_StartTyping;
                    searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
					// Removing before adding keeps exactly one group-by subscription across
					// repeated calls.
					Tree.TreeGroupByChanged -= Tree_TreeGroupByChanged;
					Tree.TreeGroupByChanged += Tree_TreeGroupByChanged;
					toolbarDatamodelBrowser.SendToBack();
					panelTree.BringToFront();
				}
			}
		}

        private void searchTextBox_StartTyping(object sender, EventArgs e)
        {
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 10;
        }

        public void RenameNode()
		{
			Tree.RenameNode();
		}

		public void DeleteNode()
		{
			Tree.DeleteNode();
		}

		public void ShowTableData()
		{
			Tree.ShowTableData();
		}

		public void RefreshTree()
		{
			ShowHideFilterBar();
			Tree.RefreshView();
		}

		public void ClearTree()
		{
			Tree?.ClearTree();
		}

		public void ReDrawNodes()
		{
			Tree?.Invalidate();
		}

		/// <summary>
		/// Returns null in this class, so without an override, replayed actions pass no entity node
		/// to the tree.
		/// </summary>
		protected virtual BaseNode GetEntityNode(IFlowItemData itemData) => null;

		public virtual void ShowEntitiesOnly(bool show)
		{
			if (Tree == null)
			{
				return;
			}

			// Entities-only mode disables the top and settings nodes and switches to multi-select
			// with checkboxes; passing false reverses each setting.
			Tree.TopNodeEnabled = !show;
			Tree.SettingsNodeEnabled = !show;

			Tree.MultiSelect = show;
			Tree.ShowCheckBoxes = show;
		}

        private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {

            // An empty search restores the saved tree state, and a non-empty one saves it first,
            // so clearing the box returns to the state from before filtering.
            if (string.IsNullOrEmpty(searchTextBox.Text))
            {
                Tree.LoadExistingTreeState();
            }
            else
            {
                Tree.SaveExistingTreeState();
            }

            Tree.FilterTree(searchTextBox.Text);


            // Filtering has finished, so the marquee started by StartTyping is stopped.
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.MarqueeAnimationSpeed = 0;
        }

        private void toolbarDatamodelBrowser_Click(object sender, EventArgs e)
        {
            
        }

        private void toolbarDatamodelBrowser_CommandClick(object sender, BarCommandLinkEventArgs e)
        {
            // After any command click, every toolbar button refreshes its checked state, not only
            // the one that was clicked.
            foreach (BarCommandLink commandLink in toolbarDatamodelBrowser.CommandLinks)
            {
                ((IToolbarButton)commandLink.CommandCore).SetChecked();
            }

        }

        private void textboxTitle_BackColorChanged(object sender, EventArgs e)
        {
            // Any back color change is replaced with WhiteSmoke; setting the same color again does
            // not raise BackColorChanged, so this handler does not recurse.
            textboxTitle.BackColor = System.Drawing.Color.WhiteSmoke;
        }
    }

    /// <summary>
    /// P/Invoke wrappers for the user32 window-long calls, plus the two constants the constructor
    /// uses to add the composited extended style.
    /// </summary>
    internal static class NativeWinAPI
    {
        [DllImport("user32")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32")]
        internal static extern int SetWindowLong(
            IntPtr hWnd,
            int nIndex,
            int dwNewLong);

        internal static readonly int GWL_EXSTYLE = -20;
        internal static readonly int WS_EX_COMPOSITED = 0x02000000;
    }
}
