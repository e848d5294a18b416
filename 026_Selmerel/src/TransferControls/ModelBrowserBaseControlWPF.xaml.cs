/*
 * A WPF user control that hosts a data model browser tree, its toolbar, a delayed search box and a
 * server/provider text box. As a document observer it mirrors document changes onto the tree.
 * Filling, toolbar building, navigation and node lookup are virtual and empty here, so subclasses
 * supply them. When the IDE's selected document changes, the control refills the browser and
 * resets the search bar. Document transactions are marshalled to the UI thread and applied to the
 * tree as adds, updates, removes and renames. Tree clicks are pushed back to the diagram and the
 * document.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using BaseNode = Selmerel.TransferFlowUI.BaseNode;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for ModelBrowserBaseControlWPF.xaml
    /// </summary>
    public partial class ModelBrowserBaseControlWPF : BaseUserControlWPF, IDocumentObserver
    {
        //To avoid data load everytime the tree focus gets changed
        public bool LoadOnce;

        /// <summary>
        /// The signature lets Dispatcher.Invoke call PerformDocumentModified with the transaction.
        /// </summary>
        private delegate void DocumentModifiedDelegate(DocumentTransactionBase baseTransaction);

        public DocumentWindowDataModelBaseWpf CurrentDocument { get; set; }


        public ModelBrowserBaseTreeWPF Tree { get; set; }

        public string SelectedNodeText => Tree?.SelectedNode?.Text;

        public TreeViewNode SelectedNode => Tree?.SelectedNode;

        /// <summary>
        /// If this is an entity child node (column node, constraint node, etc), it will return its parent
        /// Otherwise, it will be returned itself
        /// </summary>
        public TreeViewNode EntityNode => Tree?.SelectedNode is not TransferFlowUI.ElementNode ? Tree?.SelectedNode : Tree?.SelectedNode?.ParentNode;
        public bool IsObserving => CurrentDocument != null;

        public ModelBrowserBaseControlWPF()
        {
            InitializeComponent();
            // In design mode the constructor stops here, so the toolbar is not built and no IDE
            // event is subscribed.
            if (DesignMode) return;
            Visible = false;
            BuildToolbar();
            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
        }

        /// <summary>
        /// Re-attaches the search handlers after ClearSearchFilter detached them, so each handler
        /// is attached once.
        /// </summary>
        private void Tree_TreeGroupByChanged(object sender, EventArgs e)
        {
            ClearSearchFilter();
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping += searchTextBox_StartTyping;
        }

        /// <summary>
        /// Handlers are detached before Clear, so emptying the box starts neither a filter pass nor
        /// the progress indicator. Callers re-attach them when filtering is wanted.
        /// </summary>
        private void ClearSearchFilter()
        {
            searchTextBox.DelayedTextChanged -= this.searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping -= this.searchTextBox_StartTyping;

            searchTextBox.Clear();
        }

        /// <summary>
        /// Only nodes of type EntityNode navigate on double-click, and every other node is ignored.
        /// </summary>
        protected void DataModelBrowserTreeDoubleClick(object sender, EventArgs e)
        {
            if (Tree.SelectedNode is not Selmerel.TransferFlowUI.EntityNode)
                return;

            GoToSelectedTable();
        }

        /// <summary>
        /// Node texts are the link to the diagram. Selected items that are not TreeViewNode are
        /// skipped, and the remaining names are selected as diagram nodes after the toolbar state
        /// is refreshed.
        /// </summary>
        protected void DataModelBrowserTreeNodeClick()
        {
            var selectedItemTexts = new List<string>();

            foreach (TreeViewItem item in Tree.SelectedItems)
            {
                if (item is TreeViewNode node)
                    selectedItemTexts.Add(node.Text);
            }

            RefreshEnabledDisabled();

            if (CurrentDocument?.DiagramView is DiagramViewDataModelBaseWpf diagramView)
                diagramView.SelectMultipleNodes(selectedItemTexts);

            if (CurrentDocument is DocumentWindowDataModelGeneralWpf document)
                document.ChangeSelectedItem();
        }

        protected virtual void GoToSelectedTable()
        {
        }

        protected virtual void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            FillBrowser();
            ShowHideFilterBar();
        }

        /// <summary>
        /// Adds an ElementNode under the entity node for each outbound meta element that implements
        /// IMetaElementWithKey. A null OutboundMeta adds nothing.
        /// </summary>
        protected virtual void Tree_ElementsAdding(TransferFlowUI.DataModelBrowserTreeEventArgs args)
        {
            var action = args.Action;
            var entityNode = args.EntityNode;
            var outboundMeta = action.OutboundMeta;
                    
            if (outboundMeta == null)
                return;
                    
            for (int j = 0; j < outboundMeta.Elements.Count; j++)
            {
                if (outboundMeta.Elements[j] is not IMetaElementWithKey element)
                    continue;

                // The entity node is selected only when at least one keyed element exists, and it
                // is selected again for each such element.
                Tree.SelectTreeNode(entityNode);

                            
                entityNode.Items.Add(new TransferFlowUI.ElementNode(Tree.CurrentDataModelDocument, action, element));
            }
        }

        protected virtual void FillBrowser()
        {
        }

        public virtual void SetConnectionText()
        {
        }

        /// <summary>
        /// Holds for any persistable document window, subclasses included.
        /// </summary>
        protected virtual bool IsValidDocument()
        {
            return IdeManager.Instance.SelectedDocument is DocumentWindowPersistableBaseWPF;
        }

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

        //Specific to TreeViewNode.
        //When a node is added, it will recalculate all the links enabled/disabled state
        public void RefreshEnabledDisabled()
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbarDatamodelBrowser.CommandLinks);
        }

        public void DocumentModified(DocumentTransactionBase baseTransaction)
        {
            InitDocumentModified(baseTransaction);
        }

        /// <summary>
        /// When InvokeRequired is true, the work is run through Dispatcher.Invoke. That call blocks
        /// the caller until the tree update finishes.
        /// </summary>
        private void InitDocumentModified(DocumentTransactionBase baseTransaction)
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new DocumentModifiedDelegate(PerformDocumentModified), baseTransaction);
                return;
            }

            PerformDocumentModified(baseTransaction);
        }

        private void PerformDocumentModified(DocumentTransactionBase baseTransaction)
        {
            bool IsVisualChange(TransactionItem item)
            {
                bool isMove = item.ActionType == TransactionActionType.Move;
                bool isResize = item.ActionType == TransactionActionType.BoundsChange;
                return isMove || isResize;
            }

            // The cast assumes a FlowDocumentTransaction. If every item is a move or a resize, the
            // method returns without touching the tree. An empty transaction also returns early,
            // because All is true for no items.
            var transaction = (FlowDocumentTransaction)baseTransaction;

            // Datamodel graphic layout changes
            if (transaction.Items.All(IsVisualChange))
                return;

            foreach (TransactionItem item in transaction.Items)
            {
                // Items that carry an action are structural changes. Otherwise only property
                // changes are handled, and any other item is skipped.
                if (item.Current.Action != null)
                    PerformActionAction(item);
                else if (item.Value is PropertyChange)
                    PerformPropertyChangeAction(item);
            }

            // The view refresh and connection text update run once, after all items.
            Tree.RefreshView();
            SetConnectionText();
        }

        /// <summary>
        /// The parent node depends on the grouping mode: a schema node when grouped by schema,
        /// otherwise an entity node. Both lookups return null unless a subclass overrides them.
        /// </summary>
        private void PerformActionAction(TransactionItem item)
        {
            var value = (FlowDocumentItemAction)item.Value;

            TransferFlowUI.BaseNode node = Tree.NodesGroupBy == ModelBrowserBaseTreeWPF.GroupBy.Schema
                ? GetSchemaNode(value.ItemData)
                : GetEntityNode(value.ItemData);

            switch (item.ActionType)
            {
                case TransactionActionType.Add:
                    Tree.AddToTree(value, node);
                    break;

                case TransactionActionType.Update:
                    // Updates pass both the previous and the new action to the tree.
                    var oldValue = (FlowDocumentItemAction)item.ValueBefore;
                    Tree.UpdateOnTree(oldValue, value, node);
                    break;

                case TransactionActionType.Remove:
                    Tree.RemoveFromTree(value, node);
                    break;
            }
        }

        /// <summary>
        /// Only renames are applied, and other property changes are ignored here.
        /// </summary>
        private void PerformPropertyChangeAction(TransactionItem item)
        {
            if (item.ActionType == TransactionActionType.Rename)
            {
                var value = (PropertyChange)item.Value;
                Tree.RenameOnTree(value);
            }
        }

        /// <summary>
        /// Runs on every document switch and on RefreshTree. It shows and empties the search box.
        /// Filtering handlers are attached only when the tree is multi-select. Removing the GroupBy
        /// handler before adding it keeps repeated calls from stacking it.
        /// </summary>
        private void ShowHideFilterBar()
        {
            searchTextBox.Visible = true;
            ClearSearchFilter();
            textboxServerAndProvider.Visibility = Visibility.Visible;

            if (Tree != null && Tree.MultiSelect)
            {
                searchTextBox.MinimumWaitAfterLastKeystroke = 1000;
                searchTextBox.StartTyping += searchTextBox_StartTyping;
                searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
                Tree.TreeGroupByChanged -= Tree_TreeGroupByChanged;
                Tree.TreeGroupByChanged += Tree_TreeGroupByChanged;
                toolbarDatamodelBrowser.SendToBack();
            }
        }

        private void searchTextBox_StartTyping(object sender, EventArgs e)
        {
            progressBar1.IsIndeterminate = true;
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

        /// <summary>
        /// The search bar is reset first, so any filter text is cleared before the view refreshes.
        /// </summary>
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
        }

        protected virtual TransferFlowUI.BaseNode GetEntityNode(IFlowItemData itemData)
        {
            return null;
        }

        protected virtual TransferFlowUI.BaseNode GetSchemaNode(IFlowItemData itemData)
        {
            return null;
        }

        /// <summary>
        /// Entities-only mode hides the top and settings nodes and turns on multi-select.
        /// Multi-select is the mode in which ShowHideFilterBar wires up search filtering.
        /// </summary>
        public virtual void ShowEntitiesOnly(bool show)
        {
            if (Tree == null)
                return;

            Tree.TopNodeEnabled = !show;
            Tree.SettingsNodeEnabled = !show;
            Tree.MultiSelect = show;
         
        }

        /// <summary>
        /// Empty text restores the saved tree state, and non-empty text saves the current state.
        /// The tree is then filtered by the text, and the indicator started by StartTyping is
        /// stopped.
        /// </summary>
        void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(searchTextBox.Text))
                Tree.LoadExistingTreeState();
            else
                Tree.SaveExistingTreeState();

            Tree.FilterTree(searchTextBox.Text);
            progressBar1.IsIndeterminate = false;
        }

        private void toolbarDatamodelBrowser_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// After any toolbar command click, SetChecked is called on every link's command. The cast
        /// requires each command to implement IToolBarButton.
        /// </summary>
        private void toolbarDatamodelBrowser_CommandClick(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            foreach (var commandLink in toolbarDatamodelBrowser.CommandLinks)
            {
                ((IToolBarButton)commandLink.CommandCore).SetChecked();
            }
        }

        private void textboxServerAndProvider_BackColorChanged(object sender, EventArgs e)
        {
            // Any background change is replaced by a new brush of one fixed opaque colour.
            textboxServerAndProvider.Background = new SolidColorBrush()
            {
                Color = Color.FromArgb(255, 225, 234, 240)
            };
        }
    }
}
