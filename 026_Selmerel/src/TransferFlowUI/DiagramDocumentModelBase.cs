/*
 * Links a flow document to a GoXam graph model in both directions. As an observer of the document,
 * it replays each document transaction onto the diagram. It also writes diagram edits back to the
 * document: renames, moves, resizes, alignment and map label changes. NodeDictionary and LinksList
 * cache node and link data and are kept in step by the model's Changed events, so data queued to
 * the UI dispatcher can be found before the model holds it. IsObserving is switched off while
 * either direction is applied, so geometry changes made during a replay are not turned into new
 * bounds transactions. The FlowDocument property must be set first, because setting it registers
 * the observer and runs the first refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.Diagram;
using Selmerel.TransferFlowUI.DiagramWPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using Selmerel.IDE;
using Node = Northwoods.GoXam.Node;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI
{
    internal abstract partial class DiagramDocumentModelBase : GraphLinksModel<BaseNodeData, string, string, BaseLinkData>, IDiagramFlowDocument, IDiagramDocument, IContainsFlowDocument, IDocumentObserver, IDisposable
    {
        #region Attributes

        /// <summary>
        /// Output window channel that ShowViewStatus clears and then writes its dump of the
        /// document's views into.
        /// </summary>
        private const string DiagramName = "Diagram";
        /// <summary>
        /// Backing field for FlowDocument. Assigning the property goes through OnFlowDocumentSet,
        /// while AddLinks, AddMaps, AddActions and AddRelationships read this field directly.
        /// </summary>
        private FlowDocument _FlowDocument;

        /// <summary>
        /// The GoXam diagram the model feeds; Dispose sets it back to null.
        /// </summary>
        public Northwoods.GoXam.Diagram Diagram;
        /// <summary>
        /// Node data by key. AddActionNode fills it synchronously before the node reaches the model
        /// on the dispatcher, and OnChanged keeps it in step, so SearchNodeByKey and AddAction
        /// still find a node that is only queued.
        /// </summary>
        protected Dictionary<string, BaseNodeData> NodeDictionary;
        /// <summary>
        /// Link data registered by AddMap and by OnChanged. AddMap checks this list for an existing
        /// map because its own add to the model is deferred to the dispatcher.
        /// </summary>
        protected List<BaseLinkData> LinksList;

        #endregion

        protected DiagramDocumentModelBase(Northwoods.GoXam.Diagram diagram)
        {
            Diagram = diagram;
            NodeDictionary = new Dictionary<string, BaseNodeData>();
            LinksList = new List<BaseLinkData>();
            // OnChanged mirrors model adds and removes into the two caches and forwards name and
            // label edits made through bindings.
            Changed += OnChanged;
        }

        #region Interface methods

        #region RefreshDiagram

        /// <summary>
        /// Replays one document transaction with observation off, in two passes:
        /// FlowDocumentItemObject values first, then everything else. Nodes that CollapseMaps
        /// closes while maps are added are collected in itemsNeedingRefresh and reopened at the
        /// end.
        /// </summary>
        public void RefreshDiagram(DocumentTransactionBase transactionBase)
        {
            var transaction = (FlowDocumentTransaction)transactionBase;
            var itemsNeedingRefresh = new Dictionary<string, BaseNodeControl>();
            IsObserving = false;
            try
            {
                //process first drag and drop actions.
                foreach (var transactionItem in transaction.Items.Where(item => item.Value is FlowDocumentItemObject))
                {
                    ProcessTransactionItem(transactionItem);
                }

                // When processing an undo operation throttle processing to give WPF a chance to update the layout
                if (FlowDocument?.IsProcessingUndo ?? false)
                {
                    // Invoking an empty delegate at Background priority blocks until the
                    // dispatcher has run queued work of higher priority, such as layout and the
                    // Normal-priority node adds queued by AddActionNode, before the second pass
                    // starts.
                    DiagramControl.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Background);
                }

                //then other transactions.
                foreach (var transactionItem in transaction.Items.Where(item => !(item.Value is FlowDocumentItemObject)))
                {
                    ProcessTransactionItem(transactionItem);
                }

                // Runs only after both passes, so collapsed nodes are reopened once every link and
                // map of the transaction is in place.
                OnTrasactionsAdded(itemsNeedingRefresh);
            }
            finally
            {
                // Forced to true rather than restored, so observation is on after this call even
                // if it was off before it.
                IsObserving = true;
            }
            return;

            // Dispatches one item on its action type; action types not listed here are ignored.
            void ProcessTransactionItem(TransactionItem transactionItem)
            {
                switch (transactionItem.ActionType)
                {
                    case TransactionActionType.Rename:
                        OnRenameAction(transactionItem.Value as PropertyChange);
                        break;

                    case TransactionActionType.BoundsChange:
                        // Change bounds can be applied to either the working or display view.
                        // So, may not want to apply it, it it is not meant for this view.
                        if (AppliesToCurrentView(transactionItem.ViewName) == false)
                            break;
                        OnBoundsChange(transactionItem.Value as PropertyChange);
                        break;

                    case TransactionActionType.Add:
                        // Adds are applied only when the subject area has no name. Items for named
                        // views arrive as AddToView instead.
                        if (ViewName != null)
                            break;
                        ProcessAddTransaction(transactionItem.Value);
                        // We need to collapse the source and destination maps to prevent obscuring the link
                        CollapseMaps(transactionItem, itemsNeedingRefresh);
                        break;

                    case TransactionActionType.AddToView:
                        ProcessAddToViewTransaction(transactionItem);
                        break;

                    case TransactionActionType.RemoveFromView:
                        ProcessRemoveFromViewTransaction(transactionItem);
                        break;

                    case TransactionActionType.Remove:
                        ProcessRemoveTransaction(transactionItem.Value);
                        break;

                    case TransactionActionType.Update:
                        ProcessUpdateTransaction(transactionItem.ValueBefore, transactionItem.Value);
                        break;

                    case TransactionActionType.RefreshMeta:
                        ProcessUpdateMetaTransaction(transactionItem.Value);
                        break;

                    case TransactionActionType.RefreshNode:
                        // The node is looked up by the action name stored on the item's current
                        // property.
                        RefreshDiagramItem(FindFlowNode(transactionItem.Current.Property.Name).Item);
                        break;

                    case TransactionActionType.Cut:
                        // Cut items go through the same add path as Add, but without the view-name
                        // check or map collapsing.
                        ProcessAddTransaction(transactionItem.Value);
                        break;

                    case TransactionActionType.ChangeSelectedView:
                        ProcessViewChangedTransaction(transactionItem.Value);
                        break;

                    case TransactionActionType.RenameActionTemplate:
                        // Renamed action templates are handled like a plain rename, by re-keying
                        // the node.
                        OnRenameAction(transactionItem.Value as PropertyChange);
                        break;

                    case TransactionActionType.CreateLink:
                        // Creating a link only points an open properties browser at the current
                        // document; the diagram itself is not changed here.
                        if (IdeManager.Instance.GetDockableWindowInnerControl("PropertiesBrowser") is DocumentPropertiesControlWPF documentPropertiesControl)
                        {
                            documentPropertiesControl.CurrentInstance = FlowDocument;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Items other than maps are ignored. For a map, the nodes at both its start and its end
        /// are collapsed.
        /// </summary>
        private void CollapseMaps(TransactionItem transactionItem, Dictionary<string, BaseNodeControl> itemsNeedingRefresh)
        {
            var map = transactionItem.Value as FlowDocumentItemMap;
            if (map == null)
            {
                return;
            }
            CollapseBox(itemsNeedingRefresh, map.Start);
            CollapseBox(itemsNeedingRefresh, map.End);
        }

        /// <summary>
        /// Collapses the top node of a port path at most once per transaction. The key check stops
        /// a second map on the same node from adding a duplicate dictionary key. Nodes that are
        /// missing or already collapsed are left alone, so only nodes closed here are reopened
        /// later.
        /// </summary>
        private void CollapseBox(Dictionary<string, BaseNodeControl> itemsNeedingRefresh, string fullpath)
        {
            string actionName = fullpath.GetFirstNode('.');
            if (itemsNeedingRefresh.ContainsKey(actionName))
                return;

            var topnode = FindFlowNode(actionName) as BaseNodeControl;
            if (topnode == null || !topnode.IsExpanded)
                return;

            topnode.Collapse();
            itemsNeedingRefresh.Add(actionName, topnode);
        }

        /// <summary>
        /// Hook run after a transaction has been replayed; the base reopens each node that
        /// CollapseBox closed. An override that does not call the base leaves those nodes
        /// collapsed.
        /// </summary>
        protected virtual void OnTrasactionsAdded(Dictionary<string, BaseNodeControl> itemsNeedingRefresh)
        {
            // reopen all nodes that we had to close to help resolve overlapping links.
            foreach (var node in itemsNeedingRefresh.Values)
            {
                node.Expand();
            }
        }

        #endregion

        #region DumpViewStatus

        /// <summary>
        /// Clears the Diagram output channel, then writes one line per document view at Debug
        /// severity.
        /// </summary>
        private void ShowViewStatus()
        {
            IdeManager.Instance.OutputWindow?.Clear(DiagramName);
            var sb = new System.Text.StringBuilder();
            foreach (FlowDiagramView view in FlowDocument.Views)
            {
                OutputView(view, sb);
            }

            IdeManager.Instance.OutputWindow?.Add(DiagramName, sb.ToString(), TraceSeverity.Debug);
        }

        /// <summary>
        /// Formats a view as its name, a colon and its action names. For example, view V1 holding
        /// actions A and B gives "V1: A B".
        /// </summary>
        private void OutputView(FlowDiagramView view, System.Text.StringBuilder sb)
        {
            sb.AppendFormat("{0}:", view.Name);
            foreach (ActionViewInfo actionInView in view)
            {
                sb.AppendFormat(" {0}", actionInView.Name);
            }
            sb.AppendLine();
        }
        #endregion

        /// <summary>
        /// Gets the ViewName of this diagram view.
        /// </summary>
        /// <returns>name of the view.</returns>
        private string ViewName
        {
            get
            {
                var name = this.GetSubjectArea();
                return name?.Name;
            }
        }

        /// <summary>
        /// Finds the document view this diagram shows. With no DefaultView, or when no document
        /// view carries the DefaultView's name, the document's VisualInfo is used. Off the UI
        /// thread it re-runs itself synchronously on the diagram control's dispatcher, so
        /// DefaultView is read there.
        /// </summary>
        internal FlowDiagramView GetSubjectArea()
        {
            if (DefaultView == null)
            {
                return FlowDocument.VisualInfo;
            }

            if (!DiagramControl.Dispatcher.CheckAccess())
            {
                return DiagramControl.Dispatcher.Invoke(() => GetSubjectArea());
            }

            var viewName = DefaultView.Name;
            var visual = FlowDocument.Views.FirstOrDefault(item => item.Name == viewName);
            if (visual == null)
                visual = FlowDocument.VisualInfo;

            return visual;
        }

        /// <summary>
        /// Observer callback from the document. When the view reports InvokeRequired, the work runs
        /// synchronously on the view's dispatcher, so the caller waits until the diagram has been
        /// updated.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            if (DefaultView is DiagramViewFlowBaseWpf { InvokeRequired: true } diagramView)
            {
                diagramView.Dispatcher.Invoke(() =>
                {
                    PerformDocumentModified(transaction);
                });
                return;
            };

            PerformDocumentModified(transaction);
        }

        /// <summary>
        /// A TransferException raised during the replay is shown in an error box instead of
        /// reaching the document; other exceptions propagate. Observation is forced on afterwards.
        /// </summary>
        private void PerformDocumentModified(DocumentTransactionBase transaction)
        {
            IsObserving = false;
            try
            {
                RefreshDiagram(transaction);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                IsObserving = true;
            }
        }

        private void ProcessAddToViewTransaction(TransactionItem transactionItem)
        {
            // never add to main view just the alternate views.
            if (IsMainView())
                return;

            // The item must name this diagram's view. ActionViewInfo carries only a name, so the
            // full action is looked up in the document and added like a new action; names the
            // document lacks are ignored.
            if (!AppliesToCurrentView(transactionItem.ViewName))
                return;

            var item = (ActionViewInfo)transactionItem.Value;
            FlowDocumentItemAction action;
            if (FlowDocument.Actions.TryGet(item.Name, out action))
            {
                ProcessAddTransaction(action);
            }
        }

        private void ProcessRemoveFromViewTransaction(TransactionItem transactionItem)
        {
            // never remove from main view just the alternate views.
            if (IsMainView())
                return;

            var viewName = transactionItem.ViewName;
            if (!AppliesToCurrentView(viewName))
                return;

            // Takes the node off this view's diagram through the ActionViewInfo branch of
            // ProcessRemoveTransaction; the action itself stays in the document.
            var item = (ActionViewInfo)transactionItem.Value;
            ProcessRemoveTransaction(item);
        }

        /// <summary>
        /// Removes the diagram counterpart of a removed document item; items of other types are
        /// ignored.
        /// </summary>
        protected virtual void ProcessRemoveTransaction(object item)
        {
            switch (item)
            {
                case FlowDocumentItemAction action:
                    {
                        var node = SearchNodeByKey(action.Name);

                        // Before the node goes, the ports at both ends of each link touching it
                        // are reset to white. The links are copied to an array first.
                        if (node != null)
                        {
                            foreach (var linkData in ((DiagramDocumentFlowModel)this).GetLinksForNode(node).ToArray())
                            {
                                SetPortColors(linkData, Brushes.White);
                            }
                        }

                        RemoveNode(node);
                        break;
                    }
                case ActionViewInfo action:
                    {
                        // Goes through Remove, which wraps the removal in a model transaction and
                        // does nothing when the node's data is no longer in NodesSource.
                        if (FindFlowNode(action.Name) is BaseNodeControl nodeControl)
                        {
                            Remove(nodeControl);
                        }

                        break;
                    }
                case FlowDocumentItemLink link:
                    RemoveLink(FindLinkData(link));
                    break;

                case FlowDocumentItemMap docMap:
                    // Found by comparing ToString of the document map with that of each link's
                    // map. When nothing matches, SetPortColors ignores the null.
                    var map = FindMapLinkData(docMap);

                    SetPortColors(map, Brushes.White);

                    RemoveLink(map);
                    break;
            }

        }
        /// <summary>
        /// The value is not used. A view change only calls RefreshDiagram without layout, which
        /// does nothing in this base class.
        /// </summary>
        private void ProcessViewChangedTransaction(FlowDocumentItemBase transactionItemValue)
        {
            RefreshDiagram(false);
        }

        /// <summary>
        /// Refreshes the diagram item behind a metadata change. A PropertyChange names an action,
        /// and names the document no longer holds are skipped.
        /// </summary>
        private void ProcessUpdateMetaTransaction(FlowDocumentItemBase item)
        {
            switch (item)
            {
                case PropertyChange change:
                    {
                        var action = FlowDocument.Actions.IndexOf(change.Name);

                        if (action < 0)
                            break;
                        RefreshDiagramItem(FlowDocument.Actions[change.Name]);
                        break;
                    }
                case FlowDocumentItemAction flowDocumentItemAction:
                    RefreshDiagramItem(flowDocumentItemAction);
                    break;
                case FlowDocumentItemLink flowDocumentItemLink:
                    RefreshDiagramItem(flowDocumentItemLink);
                    break;
                case FlowDocumentItemMap flowDocumentItemMap:
                    RefreshDiagramItem(flowDocumentItemMap);
                    break;
            }
        }

        /// <summary>
        /// Hands the new document item to the diagram item built from the old one, choosing the
        /// overload by the old item's type. newItem must have the same type as oldItem, because the
        /// cast throws otherwise; other types are ignored.
        /// </summary>
        protected virtual void ProcessUpdateTransaction(object oldItem, object newItem)
        {
            switch (oldItem)
            {
                case FlowDocumentItemAction flowDocumentItemAction:
                    RefreshDiagramItem(flowDocumentItemAction, (FlowDocumentItemAction)newItem);
                    break;
                case FlowDocumentItemLink flowDocumentItemLink:
                    RefreshDiagramItem(flowDocumentItemLink, (FlowDocumentItemLink)newItem);
                    break;
                case FlowDocumentItemMap flowDocumentItemMap:
                    RefreshDiagramItem(flowDocumentItemMap, (FlowDocumentItemMap)newItem);
                    break;
            }
        }

        private void OnRenameAction(PropertyChange transactionItemValue)
        {
            OnRenameAction(transactionItemValue.Name, transactionItemValue.NameBefore);
        }

        /// <summary>
        /// Applies a bounds change from the document to the node with that key. It moves the node,
        /// then expands, collapses or resizes it, rebuilds the links for the new geometry, and
        /// finally stores the bounds read back from the control into the document. The previous
        /// observation flag is restored, so a nested call inside a replay does not switch
        /// observation on early.
        /// </summary>
        public void OnBoundsChange(PropertyChange propChange)
        {
            var previousIsObserving = IsObserving;
            try
            {
                IsObserving = false;
                var nodeControl = (BaseNodeControl)FindNode(propChange.Name);
                if (nodeControl != null)
                {
                    PerformChangeNodeLocationUndoOperation(propChange, nodeControl);

                    // An expand or collapse takes the place of resizing. For example, BoundsBefore
                    // expanded and Bounds collapsed makes UndoCollapseRequired true, so the node
                    // collapses and the recorded width and height are not applied.
                    if (UndoExpandRequired(propChange))
                    {
                        nodeControl.Expand();
                    }
                    else if (UndoCollapseRequired(propChange))
                    {
                        nodeControl.Collapse();
                    }
                    else
                    {
                        PerformSizeChangedUndoOperation(propChange, nodeControl);
                    }

                    ((CustomPartManager)Diagram.PartManager).RebuildLinks(); //@Diagram
                    StoreNewNodeBounds(nodeControl);
                }
            }
            finally
            {
                IsObserving = previousIsObserving;
            }
        }

        /// <summary>
        /// True only for a change from expanded to collapsed; UndoExpandRequired below is its
        /// mirror.
        /// </summary>
        private bool UndoCollapseRequired(PropertyChange propChange)
        {
            return !propChange.Bounds.NormalBounds.IsExpanded && propChange.BoundsBefore.NormalBounds.IsExpanded;
        }

        private bool UndoExpandRequired(PropertyChange propChange)
        {
            return propChange.Bounds.NormalBounds.IsExpanded && !propChange.BoundsBefore.NormalBounds.IsExpanded;
        }

        /// <summary>
        /// Height is applied only while the node data says it is expanded, whereas width is always
        /// applied. Both values go into the data's initial size and the selection border control.
        /// </summary>
        private void PerformSizeChangedUndoOperation(PropertyChange propChange, BaseNodeControl nodeControl)
        {
            if (nodeControl?.Data?.IsNodeExpanded == true)
            {
                // @WPF
                nodeControl.Data.InitHeight = propChange.Bounds.NormalBounds.Height;
                nodeControl.SelectionBorderControl.Height = (double)nodeControl.Data.InitHeight;
            }

            // @WPF
            nodeControl.Data.InitWidth = propChange.Bounds.NormalBounds.Width;
            nodeControl.SelectionBorderControl.Width = nodeControl.Data.InitWidth;
        }

        /// <summary>
        /// Reads the control's current container bounds back and writes them to the document
        /// through StoreNodeBounds.
        /// </summary>
        private void StoreNewNodeBounds(BaseNodeControl nodeControl)
        {
            var newNodeBoundsInfo = new NodeBoundsInfo(GetNewNodeBounds(nodeControl));
            StoreNodeBounds(nodeControl, newNodeBoundsInfo, FlowDocument);
        }

        private void PerformChangeNodeLocationUndoOperation(PropertyChange propChange, BaseNodeControl nodeControl)
        {
            // Make a new Point because it's observable and will re-render with every X and Y change
            nodeControl.Node.Location = new Point(propChange.Bounds.NormalBounds.X, propChange.Bounds.NormalBounds.Y);
        }

        #endregion

        /// <summary>
        /// Re-keys NodeDictionary after a rename. The old key is dropped first, and when no node
        /// answers to the new name nothing is added back. Runs with observation off and then
        /// restores the previous flag.
        /// </summary>
        protected virtual void OnRenameAction(string newName, string oldName)
        {
            // here old name is already gone and new name is available. let's preform the swap
            var _IsObserving = IsObserving;
            try
            {
                IsObserving = false;
                NodeDictionary.Remove(oldName);

                var flowNode = FindFlowNode(newName);

                if (flowNode == null) return;
                NodeDictionary[newName] = ((BaseNodeControl)flowNode)?.Data;

                flowNode.Refresh();
            }
            finally
            {
                IsObserving = _IsObserving;
            }
        }

        /// <summary>
        /// The main view is one whose name is not among the document's named views. DefaultView
        /// must be set.
        /// </summary>
        private bool IsMainView()
        {
            return !FlowDocument.Views.Contains(DefaultView.Name);
        }

        /// <summary>
        /// A change with no view name belongs to the main view, and a named change belongs only to
        /// the view of that name. For example, null on a diagram showing named view V1 gives false,
        /// while "V1" there gives true.
        /// </summary>
        protected bool AppliesToCurrentView(string viewName)
        {
            return (viewName == null && IsMainView()) ||
                   viewName == DefaultView.Name;
        }

        #region ProcessAddTransaction

        /// <summary>
        /// Routes an added document item to AddAction, AddLink or AddMap by its type; other types
        /// are ignored. Any exception is shown and swallowed, so the rest of the transaction still
        /// runs.
        /// </summary>
        protected virtual void ProcessAddTransaction(object item)
        {
            try
            {
                switch (item)
                {
                    case FlowDocumentItemAction action:
                        AddAction(action);
                        break;
                    case FlowDocumentItemLink link:
                        AddLink(link);
                        break;
                    case FlowDocumentItemMap docMap:
                        AddMap(docMap);
                        break;

                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion

        #region MetaChanges

        /// <summary>
        /// Keeps the caches aligned with the GoXam model and forwards edits made through data
        /// bindings to the document.
        /// </summary>
        private void OnChanged(object sender, ModelChangedEventArgs e)
        {
            // This function may be used to help isolate our bindings from
            // actual data source, which we may not want to change.

            if (e.PropertyName == "ActionName" && e.Data is BaseNodeData)
            {
                RaiseNodeTextChanged(FindFlowNode(e.OldValue.ToString()), e.NewValue.ToString());
            }

            // BaseLinkData.cs raise map changed
            if (e.PropertyName == nameof(BaseLinkData.FromLabel))
            {
                // A change to a link's FromLabel pushes that link's map into the document through
                // RaiseMapChanged.
                if (e.Data is BaseLinkData baseLinkData)
                {
                    RaiseMapChanged(baseLinkData.Map);
                }
            }

            // MAKE SURE ALL THE NODES AND LINKS ARE REGISTERED CorrectlY THE FIRST TIME AROUND
            if (e.Change == ModelChange.AddedLinkData)
            {
                // The Contains and TryAdd guards matter because AddMap and AddActionNode register
                // the same data before the model reports it.
                if (e.Data is BaseLinkData baseLinkData && !LinksList.Contains(baseLinkData))
                {
                    LinksList.Add(baseLinkData);
                }
            }

            if (e.Change == ModelChange.AddedNodeData)
            {
                if (e.Data is BaseNodeData baseNodeData)
                {
                    NodeDictionary.TryAdd(baseNodeData.Key, baseNodeData);
                }
            }

            if (e.Change == ModelChange.RemovedLinkData)
            {
                if (e.Data is BaseLinkData baseLinkData && LinksList.Contains(baseLinkData))
                {
                    LinksList.Remove(baseLinkData);
                }
            }

            if (e.Change == ModelChange.RemovedNodeData)
            {
                if (e.Data is BaseNodeData baseNodeData)
                {
                    // Removals drop the cached entries, so later AddAction and AddMap calls can
                    // add the item again.
                    NodeDictionary.RemoveIfExists(baseNodeData.Key);
                }
            }
        }
        #endregion

        #region RaiseMapChanged

        /// <summary>
        /// Replaces the map in the document with observation off. A TransferException is shown
        /// instead of thrown, and observation is forced on afterwards.
        /// </summary>
        private void RaiseMapChanged(FlowDocumentItemMap map)
        {
            try
            {
                IsObserving = false;

                FlowDocument.Replace(map);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                IsObserving = true;
            }
        }
        #endregion

        /// <summary>
        /// Renames a tree element inside an action's node. Unchanged text returns at once, before
        /// any refresh; an invalid name shows an error; otherwise the document renames the element
        /// within the node's action. The node and the diagram are refreshed after success, after an
        /// invalid name and after a caught TransferException.
        /// </summary>
        public void RaiseNodeElementTextChanged(IFlowNode node, TreeItem elementNode, string text)
        {
            try
            {
                string name = elementNode.MetaElement.Name;
                if (text == name)
                {
                    return;
                }

                if (!global::Selmerel.Core.Common.IsValidName(text, false))
                {
                    InfoBoxWPF.ShowError(string.Format(Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, text));
                }
                else
                {
                    FlowDocument.RenameElement(node.Item.Name, text, name);
                }

            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

            node.Refresh();
            RefreshDiagram(false); //@Diagram ... Don't redo auto layout when changing node element text.
        }

        #region RaiseNodeTextChanged


        /// <summary>
        /// Handles an edited node title. A missing node or unchanged text does nothing. An invalid
        /// name, or one already used by another action, shows an error and writes the old name back
        /// into the node data, while a valid name is passed to HandleObjectRename.
        /// </summary>
        protected virtual void RaiseNodeTextChanged(IFlowNode node, string text)
        {
            if (node == null)
            {
                return;
            }

            try
            {
                string oldName = node.Item.Name;
                // Used only as the first argument of the invalid-name message.
                string description = node.TaskTemplate?.Description ?? String.Empty;
                if (text == oldName)
                {
                    return;
                }

                // Stays true on both error branches, so the old name is restored; only a
                // successful rename clears it.
                bool forceRefreshNode = true;

                if (!global::Selmerel.Core.Common.IsValidName(text, false))
                {
                    InfoBoxWPF.ShowError(string.Format(Messages.P0P1IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, description, text));
                }
                else if (IsActionAlreadyExist(oldName, text))
                {
                    InfoBoxWPF.ShowError(string.Format(Messages.CannotRenameToP0_AnotherActionWithThatNameAlreadyExists.Text, text));
                }
                else
                {
                    HandleObjectRename(text, node.Item.Name);
                    // we don't have to refresh the node here. which will lead to removal and addition of the node.
                    // if it has a link attached to it then the link will be lost as well.
                    forceRefreshNode = false;
                }

                if (forceRefreshNode)
                {
                    if (node is BaseNodeControl nodeControl)
                    {
                        nodeControl.Data.ActionName = oldName;
                    }
                }
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The base check ignores oldName and asks only whether the document already holds newName;
        /// subclasses can override it.
        /// </summary>
        public virtual bool IsActionAlreadyExist(string oldName, string newName)
        {
            return FlowDocument.Actions.Contains(newName);
        }

        /// <summary>
        /// Hook for subclasses; the base passes the rename straight to the document.
        /// </summary>
        protected virtual void HandleObjectRename(string newName, string oldName)
        {
            FlowDocument.ObjectRenamed(newName, oldName);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Casts the view component; this class uses it mainly for its dispatcher.
        /// </summary>
        public DiagramControl DiagramControl => (DiagramControl)DiagramViewComponent;

        /// <summary>
        /// Only clears the diagram and view component references.
        /// </summary>
        public void Dispose()
        {
            Diagram = null;
            DiagramViewComponent = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Maps are the map link controls whose link data carries a map, and Links are the flow
        /// link controls that have a connector. Both come from GetObjects, so they are empty until
        /// the diagram and its part manager exist.
        /// </summary>
        public IEnumerable<IMapLink> Maps => GetObjects().OfType<IMapLink>().Where(obj => ((BaseLinkData)((obj as BaseLinkControl).Link.Data)).Map != null);

        public IEnumerable<IFlowLink> Links => GetObjects().OfType<IFlowLink>().Where(obj => (obj as BaseLinkControl).Connector != null);

        #endregion

        public IDiagramViewComponent DiagramViewComponent { get; set; }

        public event EventHandler<EventArgs> FlowDocumentReplaced;


        public Rect Bounds { get; set; }

        /// <summary>
        /// Read-only view of IsObserving for the document interface; the setter stays on the class.
        /// </summary>
        bool IDocumentObserver.IsObserving { get => IsObserving; }
        public bool IsObserving { get; set; }
        public bool OrthogonallinksDefault { get; set; }


        public bool ShowMessagesDefault { get; set; }


        /// <summary>
        /// When set, RaiseBoundsChanged produces no transaction.
        /// </summary>
        public bool SuspendFlowDocumentUpdates { get; set; }

        public bool Pasting { get; set; }

        public bool IsProcessingUndo => FlowDocument?.IsProcessingUndo ?? false;

        public FlowDocument FlowDocument
        {
            get => _FlowDocument;
            set => OnFlowDocumentSet(value);
        }

        /// <summary>
        /// Setting null stores it and stops: no observer is added and no refresh runs. Otherwise it
        /// resolves template references, registers this object as observer, switches observation
        /// on, notifies FlowDocumentReplaced subscribers and refreshes without layout, in that
        /// order.
        /// </summary>
        private void OnFlowDocumentSet(FlowDocument flowDocument)
        {
            _FlowDocument = flowDocument;
            if (flowDocument == null)
                return;

            flowDocument.SetActionTemplateReferences();
            flowDocument.AddObserver(this);

            IsObserving = true;

            FlowDocumentReplaced?.Invoke(this, EventArgs.Empty);

            RefreshDiagram(false);
        }

        #region AddLink

        /// <summary>
        /// Adds every document link through AddLink, which skips links already on the diagram.
        /// </summary>
        private void AddLinks()
        {
            foreach (FlowDocumentItemLink itemLink in _FlowDocument.Links)
            {
                AddLink(itemLink);
            }
        }

        /// <summary>
        /// Builds link data for a document link and adds it, unless the model already holds data
        /// whose Connector is this same object. The ports at both ends are expanded first, on the
        /// dispatcher.
        /// </summary>
        protected void AddLink(FlowDocumentItemLink link)
        {
            BaseLinkData linkData = RecreateLink(link);
            if (linkData == null || LinksSource.OfType<BaseLinkData>().Any(data => ReferenceEquals(data.Connector, link)))
                return;

            ExpandConnectedPorts(link.Start);
            ExpandConnectedPorts(link.End);

            // Resolves to the GoXam model's AddLink for link data, not to this method.
            AddLink(linkData);
        }

        #endregion

        #region AddMap

        /// <summary>
        /// Adds every document map through AddMap, which skips maps already registered in
        /// LinksList.
        /// </summary>
        public void AddMaps()
        {
            foreach (FlowDocumentItemMap itemMap in _FlowDocument.Maps)
            {
                AddMap(itemMap);
            }
        }

        /// <summary>
        /// Refreshes every cached node data inside one model transaction, looping over an array
        /// copy of the values rather than the dictionary itself.
        /// </summary>
        public void ToggleMessages()
        {
            StartTransaction("ToggleMessages");
            var allData = NodeDictionary.Values.ToArray();
            foreach (var item in allData)
            {
                item.Refresh();
            }
            CommitTransaction("ToggleMessages");

        }


        /// <summary>
        /// Adds a map link between two action nodes. Each end's node key is the part of its path
        /// before the first dot; for example, Start "Orders.Id" looks up node "Orders". The add
        /// stops if either node is missing or a port is not available on its node.
        /// </summary>
        public void AddMap(FlowDocumentItemMap map)
        {
            var device = SearchNodeByKey(map.Start.Split(new[] { '.' })[0]);
            if (device == null)
            {
                return;
            }
            var node = SearchNodeByKey(map.End.Split(new[] { '.' })[0]);
            if (node == null)
            {
                return;
            }

            if (!BaseNodeData.IsStartPortAvailable(map, device) || !BaseNodeData.IsEndPortAvailable(map, node))
            {
                return;
            }

            ExpandConnectedPorts(map.Start);
            ExpandConnectedPorts(map.End);

            var mapData = BaseLinkData.CreateMapData(map);

            // Checked after the ports are expanded, so a map that is already present still has its
            // ports opened. Maps are compared by reference.
            if (LinksList.ToArray().Any(linkData => linkData.Map == map))
                return;

            mapData.Orthogonal = OrthogonallinksDefault;

            if (device is not null)
            {
                if (FlowColors.USE_NEW_COLORS)
                {
                    // Under the new colour scheme, colours are set on the dispatcher, queued ahead
                    // of the add below.
                    DiagramControl.Dispatcher.BeginInvoke(() =>
                    {
                        MapColorHandler.HandleMapColor(map, mapData, device);
                        SetPortColors(mapData, mapData.NormalColor);
                    });
                }

                // Registered synchronously while the model add waits on the dispatcher, so a
                // second call for the same map before the queue runs still returns at the check
                // above.
                LinksList.Add(mapData);
                DiagramControl.Dispatcher.BeginInvoke(() =>
                {
                    AddLink(mapData);
                });
            }
        }
        #endregion

        /// <summary>
        /// Looks in the GoXam model first, then in NodeDictionary, which also holds nodes queued by
        /// AddActionNode but not yet in the model. Returns null when neither has the key.
        /// </summary>
        public BaseNodeData SearchNodeByKey(string key)
        {
            var baseNodeData = FindNodeByKey(key);
            if (baseNodeData == null && NodeDictionary.TryGetValue(key, out var value))
            {
                baseNodeData = value;
            }
            return baseNodeData;
        }

        /// <summary>
        /// Expands the parent and child names as paths, then adds the relationship link data
        /// directly, without the duplicate check in Add(BaseLinkData).
        /// </summary>
        public void AddRelationship(FlowDocumentItemRelationship relationship)
        {
            ExpandConnectedPorts(relationship.ParentActionName);
            ExpandConnectedPorts(relationship.ChildActionName);
            AddLink(BaseLinkData.CreateRelationshipData(relationship));
        }


        private void AddActions()
        {
            foreach (FlowDocumentItemAction action in _FlowDocument.Actions)
            {
                AddAction(action);
            }
        }


        private void AddRelationships()
        {
            foreach (var relationship in _FlowDocument.Relationships)
            {
                AddRelationship(relationship);
            }
        }


        private void RefreshDiagramItem(FlowDocumentItemLink flowDocumentItemAction)
        {
            FindLink(flowDocumentItemAction)?.Refresh();
        }

        /// <summary>
        /// Refreshes the map link found by its start and end paths; nothing happens when no link
        /// matches.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemMap flowDocumentItemMap)
        {
            FindMapLink(flowDocumentItemMap)?.Refresh();
        }

        /// <summary>
        /// Points an existing map link at the new map. The search uses the old map's start and end,
        /// which is why it takes the old object.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemMap flowDocumentItemMapOld, FlowDocumentItemMap flowDocumentItemMapNew)
        {
            var link = FindMapLink(flowDocumentItemMapOld);
            if (link == null)
            {
                return;
            }

            link.Map = flowDocumentItemMapNew;
            link.Refresh();
        }


        #region OldConnectRelationships

        /// <summary>
        /// A map counts as present only when it is found among both the source's and the
        /// destination's links; a missing end gives false.
        /// </summary>
        private bool DoesMapAlreadyExist(FlowDocumentItemMap map, IDiagramTreeNodeWithPorts source,
            IDiagramTreeNodeWithPorts destination)
        {
            if (source == null || destination == null) return false;

            var isValidForSource = DoesMapAlreadyExist(map, source, true);
            var isValidForDestination = DoesMapAlreadyExist(map, destination, false);

            return isValidForSource && isValidForDestination;
        }

        private bool DoesMapAlreadyExist(FlowDocumentItemMap map, IDiagramTreeNodeWithPorts node, bool outgoing)
        {
            if (DoesMapAlreadyExist(map, node.Links))
                return true;

            return false;
        }


        /// <summary>
        /// A link matches when it is a map link whose map is equal to the given one under Equals.
        /// </summary>
        private bool DoesMapAlreadyExist(FlowDocumentItemMap map, IEnumerable<IDiagramLink> links)
        {
            return links.Any(link => link is IMapLink mapLink && Equals(mapLink.Map, map));
        }
        #endregion


        /// <summary>
        /// When no control is found, the cached node data under the action's name gets the new item
        /// and is refreshed instead, which covers a node that is registered but not yet drawn.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemAction flowDocumentItemAction)
        {
            IFlowNode node = FindFlowNode(flowDocumentItemAction);
            if (node == null && NodeDictionary.TryGetValue(flowDocumentItemAction.Name, out var value))
            {
                value.Item = flowDocumentItemAction;
                value.Refresh();
            }
            else node?.Refresh();
        }

        /// <summary>
        /// Same lookup with old and new items. Cached data gets the new item and is refreshed,
        /// while a found control only has its Item replaced.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemAction flowDocumentItemActionOld, FlowDocumentItemAction flowDocumentItemActionNew)
        {
            IFlowNode node = FindFlowNode(flowDocumentItemActionOld);
            if (node == null && NodeDictionary.TryGetValue(flowDocumentItemActionOld.Name, out var value))
            {
                value.Item = flowDocumentItemActionNew;
                value.Refresh();
            }
            else if (node != null)
            {
                node.Item = flowDocumentItemActionNew;
            }
        }

        /// <summary>
        /// The link is found through the old document link and then carries the new one as its
        /// Connector.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemLink flowDocumentItemLinkOld, FlowDocumentItemLink flowDocumentItemLinkNew)
        {
            var baseLink = FindLink(flowDocumentItemLinkOld);
            if (baseLink == null) return;
            baseLink.Connector = flowDocumentItemLinkNew;
            baseLink.Refresh();
        }

        /// <summary>
        /// Keyed by action name: an action that is already registered returns its existing data;
        /// otherwise a node is built and queued.
        /// </summary>
        protected BaseNodeData AddAction(FlowDocumentItemAction action)
        {
            if (NodeDictionary.TryGetValue(action.Name, out BaseNodeData value)) return value;

            var baseNodeData = SetupNode(action);
            AddActionNode(baseNodeData);
            return baseNodeData;
        }


        /// <summary>
        /// Registers the data synchronously, then adds it to the model on the dispatcher at Normal
        /// priority, so the caller returns before the node is in the model. RefreshDiagram's
        /// Background-priority wait lets these adds run before its second pass.
        /// </summary>
        protected virtual void AddActionNode(BaseNodeData nodeData)
        {
            NodeDictionary[nodeData.Key] = nodeData;
            DiagramControl.Dispatcher.BeginInvoke(() =>
            {
                AddNode(nodeData);
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Gets the dataflow node, using the path to find it in the tree.
        /// It will try to expand nodes to find the tree item.
        /// </summary>
        /// <param name="path">path "Department.Orders!Customer" will return the "Customer" node.</param>
        /// <returns>The tree node with those attributes.</returns>
        public TreeItem GetTreeItem(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;

            // The first segment names the action node.
            var key = path.Split('.')[0];
            var node = SearchNodeByKey(key);


            if (node != null)
            {
                // If no top-level item's text matches the first segment, that segment is dropped.
                // For example, a node whose only top item is "Customer" turns "Orders.Customer.Id"
                // into "Customer.Id", and the search then walks Customer and then Id. If a top
                // item is itself named "Orders", the whole path is kept.
                if (TopObjectDoesNotExist(node, path))
                    path = string.Join('.', path.Split('.')?.Skip(1) ?? Array.Empty<string>());


                return FindTreeItem(path, node.Items);
            }
            return null;
        }

        /// <summary>
        /// True when no top-level item's text equals the first segment of the path.
        /// </summary>
        private bool TopObjectDoesNotExist(BaseNodeData nodeData, string path)
        {
            foreach (var node in nodeData.Items)
            {
                if (node.Text == path.Split('.')[0])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Opens only the tree item at the end of the path, on the dispatcher and without waiting.
        /// Paths that resolve to nothing are ignored.
        /// </summary>
        protected void ExpandConnectedPorts(string path)
        {
            var baseLinkParent = GetTreeItem(path);
            if (baseLinkParent != null)
            {
                DiagramControl.Dispatcher.BeginInvoke(() => baseLinkParent.IsExpanded = true);
            }
        }

        /// <summary>
        /// Walks the tree one segment per level, taking the first child whose text matches, and
        /// returns null as soon as a segment has no match.
        /// </summary>
        private TreeItem FindTreeItem(string path, ObservableCollection<TreeItem> items)
        {
            foreach (var item in items)
            {
                if (item.Text == path.Split('.')[0])
                {
                    if (path.Split('.').Count() == 1)
                        return item;

                    return FindTreeItem(string.Join('.', path.Split(".").Skip(1)), item.Items);
                }
            }
            return null;
        }

        FlowDocument IContainsFlowDocument.FlowDocument
        {
            get => FlowDocument;
            set => FlowDocument = value;
        }

        public IDiagramView DefaultView { get; set; }

        /// <summary>
        /// Adds the model data behind a node control or link control; any other object is ignored.
        /// </summary>
        public void Add(IDiagramObject diagramObject)
        {
            if (diagramObject is IDiagramNode diagramNode)
            {
                var data = (diagramNode as BaseNodeControl).Node.Data as BaseNodeData;
                AddNode(data);
            }

            if (diagramObject is IDiagramLink diagramLink)
            {
                var data = (diagramLink as BaseLinkControl).Link.Data as BaseLinkData;
                AddLink(data);
            }
        }

        public void Add(BaseNodeData nodeData)
        {
            if (nodeData != null)
            {
                AddNode(nodeData);
            }
        }

        /// <summary>
        /// A link whose RelationshipConnector already appears among the model's links is not added
        /// again.
        /// </summary>
        public void Add(BaseLinkData linkData)
        {
            if (linkData != null)
            {
                //Skip duplicate relationships
                if (LinksSource.Cast<BaseLinkData>()
                    .Select(l => l.RelationshipConnector).Contains(linkData.RelationshipConnector))
                    return;

                AddLink(linkData);
            }
        }

        /// <summary>
        /// Replaces the model's sources with fresh collections and empties both caches, so stale
        /// entries cannot satisfy later AddAction or AddMap checks.
        /// </summary>
        public void Clear()
        {
            NodesSource = new ObservableCollection<BaseNodeData>();
            LinksSource = new ObservableCollection<BaseLinkData>();
            NodeDictionary.Clear();
            LinksList.Clear();
        }

        /// <summary>
        /// Unites the bounds of all nodes and links. For example, a node at (10,20) sized 30x40 and
        /// a link at (0,50) sized 5x5 give left 0, top 20, right 40 and bottom 60, so
        /// Rect(0,20,40,40). With no nodes or links the sentinels stay untouched and an empty Rect
        /// is returned.
        /// </summary>
        public Rect ComputeBounds()
        {
            double minx = Double.MaxValue, miny = Double.MaxValue;
            double maxx = Double.MinValue, maxy = Double.MinValue;
            foreach (var node in Diagram.Nodes)
            {
                Rect r = node.Bounds;
                minx = Math.Min(minx, r.X);
                miny = Math.Min(miny, r.Y);
                maxx = Math.Max(maxx, r.X + r.Width);
                maxy = Math.Max(maxy, r.Y + r.Height);
            }
            foreach (var link in Diagram.Links)
            {
                Rect r = link.Bounds;
                minx = Math.Min(minx, r.X);
                miny = Math.Min(miny, r.Y);
                maxx = Math.Max(maxx, r.X + r.Width);
                maxy = Math.Max(maxy, r.Y + r.Height);
            }
            if (minx != Double.MaxValue && miny != Double.MaxValue && maxx != Double.MinValue && maxy != Double.MinValue)
                return new Rect((float)minx, (float)miny, (float)(maxx - minx), (float)(maxy - miny));
            return new Rect();
        }

        /// <summary>
        /// Matches on the node data's Key, whereas FindFlowNode matches on ActionName.
        /// </summary>
        public IDiagramObject FindNode(string nodeName)
        {
            return BaseNodeControl.CreateDiagramNode(Diagram.Nodes.FirstOrDefault(node => (node.Data as BaseNodeData).Key == nodeName));
        }

        public IEnumerable<IDiagramObject> GetObjects()
        {
            //Need to check these objects for null, because of the race condition between DataContext and the rendering of DiagramDocumentModel and DiagramDocumentTableModel
            if (this.Diagram == null || this.Diagram.PartManager == null)
                return Enumerable.Empty<IDiagramObject>();

            // Nodes and links are wrapped lazily, as the result is enumerated.
            var nodes = Diagram.PartManager.Nodes.Select(node => BaseNodeControl.CreateDiagramNode(node));
            var links = Diagram.PartManager.Links.Select(link => BaseLinkControl.CreateDiagramLink(link));
            return nodes.Concat<IDiagramObject>(links);
        }

        public IEnumerable<FlowDocumentItemAction> GetActions()
        {
            //Need to check these objects for null, because of the race condition between DataContext and the rendering of DiagramDocumentModel and DiagramDocumentTableModel
            if (this.Diagram == null || this.Diagram.PartManager == null)
                return Enumerable.Empty<FlowDocumentItemAction>();

            return _FlowDocument?.Actions;
        }

        /// <summary>
        /// Returns true only when the data was in the model and was removed inside a model
        /// transaction. Null, unknown data and objects that are neither node nor link give false.
        /// </summary>
        public bool Remove(IDiagramObject diagramObject)
        {
            if (diagramObject == null)
                return false;

            if (diagramObject is IDiagramNode diagramNode)
            {
                var data = (diagramNode as BaseNodeControl).Node.Data as BaseNodeData;
                if (data == null || !NodesSource.Cast<BaseNodeData>().Contains(data))
                    return false;

                StartTransaction("Update Nodes");
                RemoveNode(data);
                CommitTransaction("Update Nodes");

                return true;
            }

            if (diagramObject is IDiagramLink diagramLink)
            {
                var data = (diagramLink as BaseLinkControl).Link.Data as BaseLinkData;
                if (data == null || !LinksSource.Cast<BaseLinkData>().Contains(data))
                    return false;

                StartTransaction("Update Links");
                RemoveLink(data);
                CommitTransaction("Update Links");

                return true;
            }

            return false;
        }

        /// <summary>
        /// The source port gets the colour as its outgoing colour and the target port as its
        /// incoming colour; an end whose path resolves to no tree item is skipped.
        /// </summary>
        public void SetPortColors(BaseLinkData linkData, Brush color)
        {
            if (linkData == null)
                return;

            var fromItem = GetTreeItem(linkData.FromPortPath);
            var toItem = GetTreeItem(linkData.ToPortPath);

            if (fromItem != null)
            {
                fromItem.OutgoingPortColor = color;
            }

            if (toItem != null)
            {
                toItem.IncomingPortColor = color;
            }
        }

        public IEnumerable<BaseNodeData> Tasks => NodesSource.OfType<BaseNodeData>().Select(obj => obj);



        /// <summary>
        /// Matches on the document item's name and skips node data that has no item.
        /// </summary>
        protected BaseNodeData GetNode(string name) => Tasks.FirstOrDefault(node => node.Item != null && node.Item.Name == name);

        /// <summary>
        /// Builds the link data for a document link, with the link class picked from its type and
        /// both ports set; models with their own link rules override it.
        /// </summary>
        protected virtual BaseLinkData RecreateLink(IFlowDocumentLink itemLink)
        {
            var link = (FlowDocumentItemLink)itemLink;
            BaseLinkData linkData = new FlowLinkFactory().CreateLink(link);
            linkData.Connector = link;
            linkData.FromPort = BaseLinkData.GetOutGoingPortId(link, link.LinkType);
            linkData.ToPort = BaseLinkData.GetIncomingPortId(link);
            return linkData;
        }

        public void InvalidateViews()
        {
            Diagram?.InvalidateVisual();
        }

        #region Not sure if valid methods...

        public void SetModifiable(bool v)
        {
        }
        #endregion

        /// <summary>
        /// Centres the diagram panel on the part behind a node control or link control.
        /// </summary>
        public void CenterDiagram(IDiagramNode node)
        {
            if (node is BaseNodeControl baseNode) DiagramControl.myDiagram.Panel.CenterPart(baseNode.Node);
            if (node is BaseLinkControl baseLink) DiagramControl.myDiagram.Panel.CenterPart(baseLink.Link);
        }

        #region Search Methods from InterFaces
        // we would therefore have to override search methods accordingly
        public IFlowNode FindFlowNode(string actionName)
        {
            // Runs on the diagram's dispatcher, re-invoking itself synchronously from other
            // threads. Returns the first node whose data's ActionName equals the name, or null.
            if (!Diagram.Dispatcher.CheckAccess())
            {
                return Diagram.Dispatcher.Invoke(() => FindFlowNode(actionName));
            }
            foreach (var node in Diagram.Nodes)
            {
                if (MatchesActionName(actionName, node))
                {
                    return BaseNodeControl.CreateDiagramNode(node);
                }
            }

            return null;
        }

        private static bool MatchesActionName(string actionName, Node node)
        {
            var nodeData = node.Data as BaseNodeData;
            return nodeData != null && nodeData.ActionName == actionName;
        }

        public IFlowNode FindFlowNode(FlowDocumentItemAction action)
        {
            return FindFlowNode(action.Name);
        }

        /// <summary>
        /// Matches on the Start and End path strings rather than on the object, so a replacement
        /// map with the same ends is still found.
        /// </summary>
        public IMapLink FindMapLink(FlowDocumentItemMap map)
        {
            foreach (var link in Diagram.Links)
            {
                var innerMap = link.Data is BaseLinkData baseLinkData ? baseLinkData.Map : null;
                if (innerMap == null) continue;
                if (innerMap.Start == map.Start && innerMap.End == map.End)
                {
                    return MapLinkControl.CreateDiagramMapLink(link);
                }
            }

            return null;
        }

        /// <summary>
        /// Matches when the link data's Connector equals the given document link under ==.
        /// </summary>
        public IFlowLink FindLink(FlowDocumentItemLink map)
        {
            foreach (var link in Diagram.Links)
            {
                if (link.Data is BaseLinkData baseLinkData && baseLinkData.Connector == map)
                {
                    return BaseLinkControl.CreateDiagramLink(link);
                }
            }

            return null;
        }

        public void RaiseActionChanged(FlowDocumentItemAction action)
        {
            //Update underlying model
            FlowDocument.Update(action);
            //Refresh diagram item
            SearchNodeByKey(action.Name).Item = action;
        }

        /// <summary>
        /// Finds the document map whose start and end match the control's map and stores the
        /// control's map at that index.
        /// </summary>
        public void UpdateLinkMap(MapLinkControl linkControl)
        {
            int mapindex = 0;
            for (int i = 0; i < FlowDocument.Maps.Count; i++)
            {
                FlowDocumentItemMap map = FlowDocument.Maps[i];
                if (map.Start == linkControl.Map.Start && map.End == linkControl.Map.End)
                {
                    mapindex = i;
                    break;
                }
            }
            FlowDocument.Maps[mapindex] = linkControl.Map;

        }



        #endregion

        protected internal void RaiseLinkChanged(FlowDocumentItemLink link)
        {
            try
            {
                FlowDocument.Replace(link);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Single-node form; the resulting transaction is applied to the document and not returned.
        /// </summary>
        internal void RaiseBoundsChanged(IFlowNode flowNode)
        {
            var changedNodes = new List<IFlowNode>() { flowNode };
            RaiseBoundsChanged(changedNodes);
        }

        /// <summary>
        /// Turns moved or resized nodes into one BoundsChange transaction and applies it to the
        /// document. Returns null without doing anything when updates are suspended, when
        /// observation is off (as during a replay) or when the list is empty. Every entry must be a
        /// BaseNodeControl, because the loop casts it; nodes without an action are skipped.
        /// </summary>
        public FlowDocumentTransaction RaiseBoundsChanged(List<IFlowNode> changedNodeList, string name = null)
        {
            if (SuspendFlowDocumentUpdates || !IsObserving || changedNodeList.Count == 0)
            {
                return null;
            }

            var transaction = new FlowDocumentTransaction();
            foreach (BaseNodeControl node in changedNodeList)
            {
                var action = ((node.Node.Data as BaseNodeData)?.Item);
                if (action != null)
                {
                    var propChange = new PropertyChange
                    {
                        ActionType = TransactionActionType.BoundsChange,
                        Name = action.ItemData.Name,
                        BoundsBefore = GetOldNodeBounds(node, FlowDocument),
                        ViewName = name,
                        ItemId = node.Item.UniqueId
                    };

                    // BoundsBefore is read before StoreNodeBounds writes the new bounds; in the
                    // other order both sides of the change would hold the new values.
                    var bounds = new NodeBoundsInfo(GetNewNodeBounds(node));
                    StoreNodeBounds(node, bounds, FlowDocument); // @Diagram
                    propChange.Bounds = bounds;

                    transaction.Items.Add(new TransactionItem(propChange, TransactionActionType.BoundsChange) { ViewName = name });
                }
            }
            // The description is the move/resize text followed by the transaction's own text.
            transaction.Description = Strings.MoveResize + transaction.BuildText();
            this.ApplyChanges(transaction);
            return transaction;
        }

        /// <summary>
        /// The document applies the transaction with observation off. A TransferException is shown
        /// instead of thrown, and observation is forced on afterwards.
        /// </summary>
        private void ApplyChanges(FlowDocumentTransaction items)
        {
            try
            {
                IsObserving = false;
                FlowDocument.ApplyChanges(items);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                IsObserving = true;
            }
        }

        /// <summary>
        /// Uses the bounds stored for the item in the current view when that view exists and lists
        /// the item; otherwise it uses the item's main bounds.
        /// </summary>
        private NodeBoundsInfo GetOldNodeBounds(IFlowNode iFlowNode, FlowDocument document)
        {
            var oldBoundsInfo = (NodeBoundsInfo)null;


            if (document.Views.Contains(DefaultView.Name))
            {
                var currentView = document.Views[DefaultView.Name];
                if (currentView.Contains(iFlowNode.Item.Name))
                    oldBoundsInfo = currentView[iFlowNode.Item.Name].BoundsInfo;
            }

            if (oldBoundsInfo == null) // still null, fall back to main view
                oldBoundsInfo = iFlowNode.Item.NodeBounds;

            return new NodeBoundsInfo(oldBoundsInfo);
        }

        /// <summary>
        /// Built from the control's container bounds plus its sorted and expanded flags, narrowed
        /// from double to float.
        /// </summary>
        private NodeBounds GetNewNodeBounds(IFlowNode iflowNode)
        {
            var newBounds = new NodeBounds();
            var containerBounds = iflowNode.ContainerBounds;
            newBounds.IsSorted = iflowNode.IsSorted;
            newBounds.IsExpanded = iflowNode.IsExpanded;

            newBounds.Height = (float)containerBounds.Height;
            newBounds.Width = (float)containerBounds.Width;
            newBounds.X = (float)containerBounds.X;
            newBounds.Y = (float)containerBounds.Y;

            return newBounds;
        }

        /// <summary>
        /// When the current view is one of the document's views, the bounds go to that view's entry
        /// for the item; otherwise the item's main NodeBounds is set.
        /// </summary>
        private void StoreNodeBounds(IFlowNode flowNode, NodeBoundsInfo newNodeBoundsInfo, FlowDocument document)
        {
            if (document.Views.Contains(DefaultView.Name))
            {
                var currentView = document.Views[DefaultView.Name];
                if (currentView.Contains(flowNode.Item.Name))
                {
                    currentView[flowNode.Item.Name].BoundsInfo = newNodeBoundsInfo;
                    return;
                }
            }
            else
            {
                flowNode.Item.NodeBounds = newNodeBoundsInfo;
            }
        }

        /// <summary>
        /// Undo and Redo each move one step through the document's undo manager.
        /// </summary>
        public void Redo()
        {
            FlowDocument.UndoManager.Redo(1);
        }

        /// <summary>
        /// Writes the current bounds of each listed node to the document directly, without building
        /// a transaction.
        /// </summary>
        public void StoreNodeBoundsForAllNodes(List<IFlowNode> selection)
        {
            foreach (var node in selection)
            {
                var newBounds = new NodeBoundsInfo(GetNewNodeBounds(node));
                StoreNodeBounds(node, newBounds, FlowDocument);
            }
        }

        public void Undo()
        {
            FlowDocument.UndoManager.Undo(1);
        }

        /// <summary>
        /// Does nothing in the base class. Renames, view changes and setting the document call it
        /// with false.
        /// </summary>
        public virtual void RefreshDiagram(bool needsLayoutRefresh = false)
        {
            // Do nothing. Native xaml diagrams don't need this.
        }

        /// <summary>
        /// Aligns nodes on one side and needs at least one node, since Min and Max throw on an
        /// empty array. The target is the smallest coordinate for Top and Left and the largest for
        /// Bottom and Right, held in min either way; for example, right edges 100, 120 and 90 give
        /// 120. Each node's main bounds and diagram location are updated, links are rebuilt once,
        /// and all changes go to the document as one transaction.
        /// </summary>
        public void Align(IFlowNode[] selectedNodes, NodeSide side)
        {
            //Create the transaction
            var transaction = new FlowDocumentTransaction();
            // find the smallest or largest value of the side to align to
            float min = (side == NodeSide.Top || side == NodeSide.Left) ? selectedNodes.Min((item) => GetSide(item, side)) : selectedNodes.Max((item) => GetSide(item, side));
            // Change the node bounds for every selected item
            foreach (IFlowNode node in selectedNodes)
            {
                var pc = ChangePosition(side, min, node);
                node.Item.NodeBounds = pc.Bounds;
                transaction.Items.Add(new TransactionItem(pc, TransactionActionType.BoundsChange));

                // We need to move the node on the diagram as well as in the datamodel
                if (node is BaseNodeControl nodeControl)
                {
                    nodeControl.Node.Location = new Point(pc.Bounds.NormalBounds.X, pc.Bounds.NormalBounds.Y);
                    StoreNodeBounds(nodeControl, pc.Bounds, FlowDocument);
                }
            }
            ((CustomPartManager)Diagram.PartManager).RebuildLinks(); //@Diagram
            transaction.Description = string.Format(Strings.AlignP0, side);
            ApplyChanges(transaction);
        }

        /// <summary>
        /// Starts from the node's bounds for the current view and changes only the aligned side.
        /// </summary>
        private PropertyChange ChangePosition(NodeSide side, float min, IFlowNode node)
        {
            var pc = new PropertyChange
            {
                ActionType = TransactionActionType.BoundsChange,
                Name = node.Item.Name,
                BoundsBefore = GetOldNodeBounds(node, FlowDocument),
                ItemId = node.Item.UniqueId
            };

            var newBounds = new NodeBoundsInfo(pc.BoundsBefore);
            SetSide(newBounds, side, min);
            pc.Bounds = newBounds;

            return pc;
        }

        /// <summary>
        /// Sets the chosen side on the NormalBounds of newBounds: Left and Top set the position,
        /// while Bottom and Right go through those properties' setters.
        /// </summary>
        private void SetSide(NodeBoundsInfo newBounds, NodeSide side, float min)
        {
            var normalBounds = newBounds.NormalBounds;
            switch (side)
            {
                case NodeSide.Left:
                    normalBounds.X = min;
                    break;
                case NodeSide.Top:
                    normalBounds.Y = min;
                    break;
                case NodeSide.Bottom:
                    normalBounds.Bottom = min;
                    break;
                case NodeSide.Right:
                    normalBounds.Right = min;
                    break;
            }
        }

        /// <summary>
        /// Reads the side from the item's main bounds, not from the current view's; Left falls to
        /// the default branch.
        /// </summary>
        private float GetSide(IFlowNode flowNode, NodeSide side)
        {
            var normalBounds = flowNode.Item.NodeBounds.NormalBounds;
            switch (side)
            {
                case NodeSide.Top:
                    return normalBounds.Y;
                case NodeSide.Right:
                    return normalBounds.Right;
                case NodeSide.Bottom:
                    return normalBounds.Bottom;
                default:
                    return normalBounds.X;
            }
        }

        /// <summary>
        /// Matches on the ToString of the document objects; the first hit wins, and null is
        /// returned when nothing matches.
        /// </summary>
        private BaseLinkData FindMapLinkData(FlowDocumentItemMap map)
        {
            BaseLinkData mapData = null;
            foreach (var linkData in LinksSource.OfType<BaseLinkData>())
            {
                if (linkData.Map?.ToString() == map.ToString())
                {
                    mapData = linkData;
                    break;
                }
            }

            return mapData;
        }

        /// <summary>
        /// Same ToString matching, applied to each link's Connector.
        /// </summary>
        private BaseLinkData FindLinkData(FlowDocumentItemLink link)
        {
            BaseLinkData linkData = null;
            foreach (var linkData1 in LinksSource.OfType<BaseLinkData>())
            {
                if (linkData1.Connector?.ToString() == link.ToString())
                {
                    linkData = linkData1;
                    break;
                }
            }

            return linkData;
        }

        private BaseLinkData FindRelationshipData(FlowDocumentItemRelationship relationship)
        {
            BaseLinkData relationshipData = null;
            foreach (var item in LinksSource.OfType<BaseLinkData>())
            {
                if (item.RelationshipConnector?.ToString() == relationship.ToString())
                {
                    relationshipData = item;
                    break;
                }
            }

            return relationshipData;
        }

        /// <summary>
        /// Node data comes from a DataflowShapeFactory bound to the default view, so DefaultView
        /// must be a DiagramViewFlowBaseWpf or the cast throws.
        /// </summary>
        protected virtual BaseNodeData CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false)
        {
            return new DataflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(template, nodeName, isShared);
        }

        public virtual BaseNodeData CreateNode(FlowDocumentItemAction action, bool isShared = false)
        {
            return new DataflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(action, isShared);
        }

        /// <summary>
        /// Builds node data for an action, loading the template by name only when none is set yet.
        /// The node then goes through the copy and size hooks, takes its sorted flag from the main
        /// bounds and its text from the action name, and carries the action as Item.
        /// </summary>
        protected virtual BaseNodeData RecreateNode(IFlowDocumentItem taskItem)
        {
            var action = (FlowDocumentItemAction)taskItem;

            action.ActionTemplate ??= FlowTemplateLoader.Instance.Get(action.ActionTemplateName);

            var node = CreateNode(action.ActionTemplate, action.Name, action.IsSharedItem);

            if (node is not null)
            {
                var dataFlowNode = node;

                DisableWriteToUniqueFilesWhileCopying(dataFlowNode, action);

                SetSizes(action, dataFlowNode);

                dataFlowNode.ShowNewElement = true;
                dataFlowNode.IsSorted = action.NodeBounds.NormalBounds.IsSorted;

                dataFlowNode.Text = action.Name;
            }

            node.Item = action;

            return node;
        }

        /// <summary>
        /// Builds node data and places it on the UI thread, marshalling synchronously from other
        /// threads. Bounds come from the current view when it lists the action, otherwise from the
        /// action's main bounds. Both container sizes start at that size, and the expanded flag
        /// follows the bounds.
        /// </summary>
        protected virtual BaseNodeData SetupNode(FlowDocumentItemAction item)
        {
            if (!DiagramControl.Dispatcher.CheckAccess())
            {
                return DiagramControl.Dispatcher.Invoke(() => SetupNode(item));
            }

            BaseNodeData data = RecreateNode(item);

            var nodeBounds = GetCorrectNodeBounds(item);
            var rect = new Rect(nodeBounds.X, nodeBounds.Y, nodeBounds.Width, nodeBounds.Height);
            if (data is not null)
            {
                //Fix a border size issue when we expand and collapse the node
                //There are two containers, threfore save both the sizes ExpandedContainerSize and CollapsedContainerSize
                var dataFlowNode = data;
                dataFlowNode.ExpandedContainerSize = rect.Size;
                dataFlowNode.CollapsedContainerSize = rect.Size;


                dataFlowNode.IsNodeExpanded = nodeBounds.IsExpanded;
                data.InitHeight = rect.Height;
                data.InitWidth = rect.Width;
            }
            else
            {
                data.InitHeight = rect.Height;
                data.InitWidth = rect.Width;
            }


            data.Location = new Point(rect.X, rect.Y);

            return data;
        }

        private NodeBounds GetCorrectNodeBounds(FlowDocumentItemAction item)
        {
            NodeBoundsInfo localNodeBoundsInfo;

            // The view name is read on the dispatcher; when called from the UI thread, Invoke runs
            // the delegate directly.
            var id = DiagramControl.Dispatcher.Invoke(() => DefaultView.Name);
            if (FlowDocument.Views.Contains(id))
            {
                localNodeBoundsInfo = FlowDocument.Views[id].Contains(item.Name) ? FlowDocument.Views[id][item.Name].BoundsInfo : item.NodeBounds;
            }
            else
                localNodeBoundsInfo = item.NodeBounds;

            return GetCorrectNodeBounds(localNodeBoundsInfo);
        }

        /// <summary>
        /// A missing NormalBounds falls back to a fixed default rectangle.
        /// </summary>
        private NodeBounds GetCorrectNodeBounds(NodeBoundsInfo nodeBoundsInfo)
        {
            return nodeBoundsInfo.NormalBounds ?? new NodeBounds(0, 0, 40, 150);
        }

        /// <summary>
        /// Empty in the base class; RecreateNode calls it for every node it builds.
        /// </summary>
        protected virtual void DisableWriteToUniqueFilesWhileCopying(BaseNodeData flowNode, FlowDocumentItemAction item)
        {
        }

        /// <summary>
        /// Static and empty, but RecreateNode still calls it for every node.
        /// </summary>
        protected static void SetSizes(FlowDocumentItemAction item, BaseNodeData dataFlowNode)
        {
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void SetDiagramColor()
        {
        }
    }
}
