/*
 * Keeps a Northwoods Go diagram and a FlowDocument in step in both directions. Going from document
 * to diagram, assigning FlowDocument or calling RefreshDiagram() rebuilds everything: action nodes
 * first (only those inside the subject area), then control-flow links, then map links. Later
 * document transactions arrive through DocumentModified and are sent, by action type, to add,
 * remove, update or bounds handlers. Going from diagram to document, OnChanged turns Go change
 * events (text edits, bounds, children or dynamic changes) into renames, annotation edits, map
 * replacements or bounds transactions. IsObserving is cleared around document writes and rebuilds,
 * and SuspendsUpdates mutes OnChanged while this class changes the diagram itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls
{
	public abstract class DiagramDocumentFlowBase : DiagramDocumentBase, IDocumentObserver
	{
		/// <summary>
		/// Key under which the output window is cleared and written to.
		/// </summary>
		private const string Diagram = "Diagram";
		/// <summary>
		/// OnChanged compares this and the sub-hints below with GoChangedEventArgs.Hint and SubHint
		/// to tell which diagram edits must be written back to the document.
		/// </summary>
		private const int ChangedObjectHint = 901;
		private const int ChangedTextSubHint = 1501;
		private const int ChangedBoundsSubHint = 777;
		private const int ChangedDynamicSubHint = 778;
		private const int ChangedChildrenSubHint = 779;
		/// <summary>
		/// Backing field; the setter does more than store the value.
		/// </summary>
		FlowDocument _FlowDocument;
		public FlowDocument FlowDocument
		{
			get => _FlowDocument;
			// After a non-null assignment the document's template references are set, this diagram
			// is added as its observer, FlowDocumentReplaced is raised and the diagram is rebuilt.
			// Assigning null stores null and returns at once, so the shapes already on the diagram
			// stay where they are.
			set
			{
				_FlowDocument = value;
				if (value == null)
					return;
				value.SetActionTemplateReferences();
				value.AddObserver(this);
				IsObserving = true;

				FlowDocumentReplaced?.Invoke(this, EventArgs.Empty);
				RefreshDiagram();
			}
		}


		public abstract IFlowNode CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false);
		public abstract IFlowNode CreateNode(FlowDocumentItemAction action, bool isShared = false);
		public abstract IFlowLink RecreateLink(IFlowDocumentLink itemLink);

		/// <summary>
		/// The links layer is created in front of the default layer in the layer list, which Go
		/// paints first, so links draw beneath the nodes. Each diagram is added to
		/// IdeForm.ListDiagrams only once.
		/// </summary>
		protected DiagramDocumentFlowBase()
		{
			LinksLayer = Layers.CreateNewLayerBefore(DefaultLayer);
			if (!IdeForm.ListDiagrams.Contains(this))
			{
				IdeForm.ListDiagrams.Add(this);
			}
		}

		/// <summary>
		/// Returns false when the document has no VisualInfo. The setter creates a FlowDiagramInfo
		/// on demand so the flag always has a place to be stored. Both accessors need FlowDocument
		/// to be non-null.
		/// </summary>
		public override bool ShowMessagesDefault
		{
			get
			{
                return FlowDocument.VisualInfo == null ? false : FlowDocument.VisualInfo.UseMessages;
			}

			set
			{
				if (FlowDocument.VisualInfo == null)
				{
					FlowDocument.VisualInfo = new FlowDiagramInfo();
				}

				FlowDocument.VisualInfo.UseMessages = value;
			}
		}

		public bool AllowSingletonModeSwitching => FlowDocument.IsSingletonModeSwitchingAllowed;
		public bool IsSubflowInputChangeAllowed => FlowDocument.IsSubflowInputChangeAllowed;

		/// <summary>
		/// Each of these three views filters the top-level diagram objects by type and is evaluated
		/// anew on every enumeration, so it always reflects the current diagram contents.
		/// </summary>
		public IEnumerable<ControlFlowLinkBase> Links => this.OfType<ControlFlowLinkBase>().Select(obj => obj);
		public IEnumerable<IFlowNode> Tasks => this.OfType<IFlowNode>().Select(obj => obj);
		public IEnumerable<MapLink> Maps => this.OfType<MapLink>().Select(obj => obj);

		/// <summary>
		/// Matches the first node whose item carries this exact name. Nodes without an item are
		/// skipped, and null is returned when nothing matches.
		/// </summary>
		protected IFlowNode GetNode(string name)
		{
			return Tasks.FirstOrDefault(node => node.Item != null && node.Item.Name == name);
		}



		public event EventHandler<EventArgs> FlowDocumentReplaced;


		public bool SuspendFlowDocumentUpdates { get; set; }

		/// <summary>
		/// Full rebuild: the diagram is cleared before the null check, so a null document leaves it
		/// empty. Errors from single items are collected so that one bad item does not stop the
		/// others. Afterwards one error is rethrown as it is, and several are wrapped in an
		/// AggregateException. IsObserving is restored in finally on every path.
		/// </summary>
		public virtual void RefreshDiagram()
		{
			IsObserving = false;

			try
			{
				Clear();
				if (FlowDocument == null)
				{
					return;
				}
				
				var refreshErrors = new List<Exception>();
				
				BeginUpdateViews();
				AddItemsToDiagram(refreshErrors);
				EndUpdateViews();
				
				if (refreshErrors.Count > 0)
				{
					if (refreshErrors.Count > 1)
					{
						throw new AggregateException(refreshErrors.ToArray());
					}

					throw refreshErrors[0];
				}
			}
			catch (ObjectDisposedException)
			{
				// sometimes, the diagram is already disposed (IDE-3668), meaning it's indeed closed already, so it's ok   
			}
			finally
			{
				IsObserving = true;
			}
		}

		/// <summary>
		/// The order matters: maps are added last because PerformAddMapToDiagram finds its ends
		/// through nodes that must already be on the diagram, and it silently skips a map whose
		/// node is absent.
		/// </summary>
		protected virtual void AddItemsToDiagram(List<Exception> refreshErrors)
		{
			foreach (FlowDocumentItemAction action in FlowDocument.Actions)
			{
				try
				{
					if(ContainedInSubjectArea(action))
					{
						AddToDiagram(action);
					}

				}
				catch(Exception removeEx)
				{
					refreshErrors.Add(removeEx);
				}
			}


			foreach (FlowDocumentItemLink link in FlowDocument.Links)
			{
				try
				{
					AddToDiagram(link);
				}
				catch (Exception removeEx)
				{
					refreshErrors.Add(removeEx);
				}
			}

			// Keyed by top-level object name, so a box that several maps touch is laid out only
			// once at the end.
			var itemsNeedingRefresh = new Dictionary<string, GoContainer>();

			foreach (FlowDocumentItemMap map in FlowDocument.Maps)
			{
				try
				{
					// Both ends are recorded before the map is added. The stored container can be
					// null when no matching GoContainer exists, which is why the layout loop below
					// uses null-conditional access.
					RememberBoxNeedingLayout(itemsNeedingRefresh, map.Start);
					RememberBoxNeedingLayout(itemsNeedingRefresh, map.End);
					AddToDiagram(map);
				}
				catch (Exception removeEx)
				{
					refreshErrors.Add(removeEx);
				}
			}

			// Re-lays the right-hand tree of each box touched by a map and refreshes its
			// scrolling, once per box instead of once per map.
			foreach (GoContainer container in itemsNeedingRefresh.Values)
			{
				((GoTreeTopNode)container?.RightTree.List)?.LayoutChildren(null, true);
				
				container?.RightTree.scrollManager.RefreshScroll();
			}
		}

        /// <summary>
        /// An action is shown when the subject area is missing or unnamed. Otherwise it must be
        /// listed in that area. For example, with a view named "Billing" that lists only "Load", an
        /// action "Save" is left off this diagram.
        /// </summary>
        protected virtual bool ContainedInSubjectArea(FlowDocumentItemAction item)
        {
            FlowDiagramInfo subjectArea = GetSubjectArea(DefaultView.Name);

            return subjectArea?.Name == null || subjectArea.Actions.Contains(item.Name);
        }

        /// <summary>
        /// Looks for the view whose name equals DefaultView.Name; the viewName argument plays no
        /// part in the comparison. It falls back to the document's VisualInfo, which may itself be
        /// null.
        /// </summary>
        protected FlowDiagramInfo GetSubjectArea(string viewName)
        {
            FlowDiagramInfo subjectArea = null;

            foreach (FlowDiagramInfo view in FlowDocument.Views)
            {
                if (view.Name == DefaultView.Name)
                {
                    subjectArea = view;
                    break;
                }
            }
            return subjectArea ?? FlowDocument.VisualInfo;
        }

        /// <summary>
        /// Collapses the top-level box of a map end, but only if it is expanded and has not been
        /// recorded yet. It records the box so RefreshDiagram(transaction) can expand it again
        /// later. A box that is already collapsed is neither recorded nor expanded afterwards.
        /// </summary>
        private void CollapseBox(Dictionary<string, GoContainer> itemsNeedingRefresh, string fullpath)
		{
			string item = GetTopNodeObjectName(fullpath);
			if (!itemsNeedingRefresh.ContainsKey(item))
			{
				GoContainer container = FindFlowNode(item) as GoContainer;
				if (container is object && container.IsExpanded)
				{
					container.Collapse();
					itemsNeedingRefresh.Add(item, container);
				}
			}
		}

		/// <summary>
		/// Unlike CollapseBox, this records the name even when no container is found, storing null.
		/// </summary>
		private void RememberBoxNeedingLayout(Dictionary<string, GoContainer> itemsNeedingRefresh, string fullpath)
		{
			string item = GetTopNodeObjectName(fullpath);
			if (!itemsNeedingRefresh.ContainsKey(item))
			{
				GoContainer container = FindFlowNode(item) as GoContainer;
				itemsNeedingRefresh.Add(item, container);
			}
		}

		/// <summary>
		/// Returns the text before the first dot, for example "Orders" from "Orders.Lines.Qty", or
		/// the whole path when it has no dot. A null path throws.
		/// </summary>
		private string GetTopNodeObjectName(string path)
		{
			return path.Split('.')[0];
		}

		/// <summary>
		/// These delegate types let Control.Invoke carry each item type over to the view's UI
		/// thread.
		/// </summary>
		delegate void LoadLink(FlowDocumentItemLink link);
		delegate void LoadAction(FlowDocumentItemAction item);
		delegate void LoadMap(FlowDocumentItemMap map);

		/// <summary>
		/// Does nothing while the view is null, disposed, disposing or detached. When called off
		/// the UI thread it marshals the work synchronously through Invoke and returns.
		/// </summary>
		protected virtual void AddToDiagram(FlowDocumentItemAction item)
		{
			if(IsViewUnavailable)
				return;
			if (DefaultView.InvokeRequired)
			{
				DefaultView.Invoke((LoadAction) PerformAddtoDiagram, item);
				return;
			}
			PerformAddtoDiagram(item);
		}

		/// <summary>
		/// A node added during a paste is also selected, so the pasted items end up as the current
		/// selection.
		/// </summary>
		void PerformAddtoDiagram(FlowDocumentItemAction item)
		{
			IFlowNode node = SetupNode(item);
			Add((GoObject)node);

			if (Pasting && item.IsPastingNode)
			{
				DefaultView.Selection.Add((GoObject)node);
			}
		}

		/// <summary>
		/// Updates are suspended on the new node so that setting its size and expand state is not
		/// reported as a user change. Nodes are marked non-deletable. Bounds come from the current
		/// view when it has them, and from the item otherwise.
		/// </summary>
		protected virtual IFlowNode SetupNode(FlowDocumentItemAction item)
		{
			IFlowNode flowNode = RecreateNode(item);
			flowNode.GoObject.SuspendsUpdates = true;
			flowNode.GoObject.Deletable = false;

			var nodeBounds = GetCorrectNodeBounds(item);
			var bounds = new RectangleF(nodeBounds.X, nodeBounds.Y, nodeBounds.Width, nodeBounds.Height);
			if (flowNode is GoContainer)
			{
				var container = (GoContainer)flowNode;

				container.ExpandedContainerSize = bounds.Size;
				container.CollapsedContainerSize = bounds.Size;

				if (nodeBounds.IsExpanded)
				{
					container.Expand();
				}
				else
				{
					container.Collapse();
				}

				//We update the Container sizes last of all (after Expanding/Collapsing) to ensure that the sizes we restore
				//are not overridden by the values specified by the template while Expaning/Collapsing
				flowNode.ContainerBounds = bounds;
			}
			else
			{
				flowNode.ContainerBounds = bounds;
			}
			flowNode.GoObject.SuspendsUpdates = false;
			return flowNode;
		}

		/// <summary>
		/// Same marshalling as the action overload, though no view-availability check is made here.
		/// </summary>
		public void AddToDiagram(IFlowDocumentLink itemLink)
		{
			if (DefaultView.InvokeRequired)
			{
				DefaultView.Invoke((LoadLink)PerformAddLinkToDiagram, itemLink);
				return;
			}
			PerformAddLinkToDiagram(itemLink);
		}

		/// <summary>
		/// The link is refreshed before it is added so it enters the diagram with its state already
		/// updated.
		/// </summary>
		protected virtual void PerformAddLinkToDiagram(IFlowDocumentLink itemLink)
		{
			IFlowLink link = RecreateLink(itemLink);
			((ControlFlowLinkBase)link).Refresh();
			Add((GoObject)link);
		}

		bool IsValid(IFlowLink link)
		{
			var loopLink = link as LoopLink;
			if (loopLink != null)
			{
				if (!(((IFlowNode)loopLink.FromNode.GoObject.ParentNode).Item).IsLoop)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Skipped while the view is unavailable. Otherwise it runs on the UI thread, as the action
		/// overload does.
		/// </summary>
		public void AddToDiagram(FlowDocumentItemMap map)
		{
			if(IsViewUnavailable)
				return;
			
			if (DefaultView.InvokeRequired)
			{
				DefaultView.Invoke((LoadMap)PerformAddMapToDiagram, map);
				return;
			}
			PerformAddMapToDiagram(map);
		}

		/// <summary>
		/// A missing end node or an existing matching map makes this return without error, so
		/// adding the same map twice is harmless. The Start path resolves a source tree node and
		/// the End path a destination one.
		/// </summary>
		void PerformAddMapToDiagram(FlowDocumentItemMap map)
		{
			GoTreeNode srcNode = GetTreeNode(map.Start, true);
			GoTreeNode destNode = GetTreeNode(map.End, false);

			if (srcNode == null)
				return;
			if (destNode == null)
				return;
			if (DoesMapAlreadyExist(map, srcNode, destNode))
				return;
			
			var mapLink = new MapLink(map)
			{
				Orthogonal = OrthogonallinksDefault,
				FromPort = srcNode.RightPort,
				ToPort = destNode.LeftPort,
			};


			// With new colours on, Data maps take a darker shade of the source node's header
			// colour, Variable maps a darker blue header and every other map type the plain header
			// colour.
			if (FlowColors.USE_NEW_COLORS)
			{
				if ((GoContainer)mapLink.FromNode?.GoObject.TopLevelObject is BaseFlowNode flowNode)
				{
					mapLink.NormalColor = map.MapLinkType switch
					{
						MapType.Data => flowNode.HeaderColor.GenerateDarkerColor(),
						MapType.Variable => FlowColors.BlueHeader.GenerateDarkerColor(),
						_ => flowNode.HeaderColor
					};
				}
			}

			
			// When either end's box is collapsed, CollapseLink is applied so the link fits the
			// collapsed box and is not left attached to a hidden tree node.
			var fromBox = mapLink.FromNode?.GoObject.TopLevelObject as GoContainer;
			if (fromBox is object)
			{
				if (!fromBox.IsExpanded)
				{
					fromBox.CollapseLink(mapLink);
				}
			}
			var toBox = mapLink.ToNode?.GoObject.TopLevelObject as GoContainer;
			if (toBox is object)
			{
				if (!toBox.IsExpanded)
				{
					toBox.CollapseLink(mapLink);
				}
			}
			// The ports are checked after Refresh. If either is still null, a TransferException
			// naming both paths is thrown and the map is not added.
			mapLink.Refresh();
			if (mapLink.FromPort == null || mapLink.ToPort == null)
			{
				throw new TransferException(String.Format(Localizable.Messages.CouldNotAddMapP0P1ToTheDiagramAsOneOfTheFieldsIsNotMappable.Text, map.Start, map.End));
			}
			Add(mapLink);
		}

		/// <summary>
		/// Incremental update: the argument must be a FlowDocumentTransaction or the cast throws.
		/// Items are handled in order, and any action types not listed here are ignored.
		/// </summary>
		public void RefreshDiagram(DocumentTransactionBase transactionBase)
		{
			FlowDocumentTransaction items = (FlowDocumentTransaction)transactionBase;
			var itemsNeedingRefresh = new Dictionary<string, GoContainer>();

			IsObserving = false;
			try
			{
				foreach (TransactionItem item in items.Items)
				{
					switch (item.ActionType)
					{
						default:
							continue;
						case TransactionActionType.Rename:
							OnRenameAction(item.Value as PropertyChange);
							break;
						// Bounds changes are applied only when the transaction was made for this
						// diagram's view, so moving a node in one view does not move it in
						// another.
						case TransactionActionType.BoundsChange:
							if (AppliesToCurrentView(items.CurrentView))
								OnBoundsChange(item.Value as PropertyChange);
							break;
						case TransactionActionType.Add:
							ProcessAddTransaction(item.Value);

							// Adding a map collapses both of its end boxes while updates are
							// suspended. Each box collapsed here is recorded so it can be expanded
							// again after the loop.
							var map = item.Value as FlowDocumentItemMap;
							if (map is object)
							{
								SuspendsUpdates = true;
								CollapseBox(itemsNeedingRefresh, map.Start);
								CollapseBox(itemsNeedingRefresh, map.End);
								SuspendsUpdates = false;
							}

							break;
						// View membership changes matter only to a named view diagram that matches
						// the transaction. Names that no longer exist in the document are skipped.
						case TransactionActionType.AddToView:
							if ((!IsMainView()) && AppliesToCurrentView(items.CurrentView))
							{
								foreach (FlowDocumentItemAction action in (item.Value as FlowDocumentViewChange).Infos.Where(o => FlowDocument.Actions.Contains(o.Name)).Select(info => FlowDocument.Actions[info.Name]))
									ProcessAddTransaction(action);
							}
							break;
						case TransactionActionType.RemoveFromView:
							FlowDocumentViewChange viewChange = (FlowDocumentViewChange)item.Value;
							// The transaction's own view name takes precedence, and the change's
							// ViewName is used only when that is null.
							string viewName = items.CurrentView ?? viewChange?.ViewName;
							if ((!IsMainView()) && AppliesToCurrentView(viewName))
							{
								if (viewChange?.InfosBefore != null)
								{
									foreach (ActionViewInfo info in viewChange?.InfosBefore)
									{
										if (FlowDocument.Actions.Contains(info.Name))
										{
											FlowDocumentItemAction action = FlowDocument.Actions[info.Name];
											ProcessRemoveTransaction(action);
										}
									}
								}
							}
							break;
						case TransactionActionType.Remove:
						case TransactionActionType.RemoveAllActions:
							ProcessRemoveTransaction(item.Value);
							break;
						case TransactionActionType.Update:
							ProcessUpdateTransaction(item.ValueBefore, item.Value);
							break;
						case TransactionActionType.RefreshMeta:
							ProcessUpdateMetaTransaction(item.Value);
							break;
						case TransactionActionType.ElementRenamed:
							IFlowNode renamedNode = FindFlowNode(item.Current.Property.ActionName);
							if (renamedNode is object)
								RefreshDiagramItem(renamedNode.Item);
							break;

                        case TransactionActionType.SchedulerTaskAdded:
                            ProcessAddTransaction(item.Value);
                            break;
                    }
				}

				// Each box collapsed for an added map is expanded again, which restores the state
				// it had before, and then its links are invalidated so they are redrawn against
				// the expanded box.
				foreach (GoContainer line in itemsNeedingRefresh.Values)
				{
					SuspendsUpdates = true;
					line.Expand(); //fixes IDE-3831.
					foreach (IGoLink link in line.Links)
					{
						link.GoObject.InvalidateViews();
					}
					SuspendsUpdates = false;
				}
			}
			finally
			{
				IsObserving = true;
			}
		}

		private static void FocusWindow(string viewName)
		{
			var formDocument = (ContainerControl)IdeManager.Instance.SelectedDocument;

			if (formDocument?.ActiveControl is SelmerelTabStripPage tDocument)
			{
				foreach (QuaneniaSoftware.UIStudio.TabStrip.TabStripPage p in tDocument.TabStrip.Pages)
				{
					if (p.Key == viewName)
					{
						tDocument.TabStrip.SelectedPage = p;
						break;
					}
				}
			}
		}

		private void ShowViewStatus()
		{
			IdeManager.Instance.OutputWindow?.Clear(Diagram);
			var sb = new StringBuilder();
			foreach (FlowDiagramInfo item in FlowDocument.Views)
			{
				OutputView(item, sb);
			}
			IdeManager.Instance.OutputWindow?.Add(Diagram, sb.ToString(), TraceSeverity.Info);
		}

		private void OutputView(FlowDiagramInfo view, StringBuilder sb)
		{
			sb.AppendFormat("{0}:", view.Name);
			foreach (ActionViewInfo item in view.Actions)
			{
				sb.AppendFormat(" {0}", item.Name);
			}
			sb.AppendLine();
		}

		/// <summary>
		/// A diagram counts as the main view when its name is not among the document's Views. Its
		/// bounds are then read from and written to each item's NodeBounds.
		/// </summary>
		private bool IsMainView()
		{
			return !FlowDocument.Views.Contains(DefaultView.Name);
		}

		private bool AppliesToCurrentView(string viewName)
		{
			return viewName == DefaultView.Name;
		}

		/// <summary>
		/// Failures are shown to the user instead of being thrown, so one failing add does not
		/// abort the rest of the transaction.
		/// </summary>
		protected virtual void ProcessAddTransaction(object item)
		{
			try
			{
				if (item is FlowDocumentItemAction)
				{
                    if (ContainedInSubjectArea(item as FlowDocumentItemAction))
                    {
                        AddToDiagram(item as FlowDocumentItemAction);
                    }
				}
				else if (item is IFlowDocumentLink)
				{
					AddToDiagram(item as IFlowDocumentLink);
				}
				else if (item is FlowDocumentItemMap)
				{
					AddToDiagram(item as FlowDocumentItemMap);
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// Items that are not actions, links or maps are ignored. Each RemoveFromDiagram overload
		/// quietly does nothing when no shape matches.
		/// </summary>
		protected virtual void ProcessRemoveTransaction(object item)
		{
			if (item is FlowDocumentItemAction)
			{
				RemoveFromDiagram(item as FlowDocumentItemAction);
			}
			else if (item is FlowDocumentItemLink)
			{
				RemoveFromDiagram(item as FlowDocumentItemLink);
			}
			else if (item is FlowDocumentItemMap)
			{
				RemoveFromDiagram(item as FlowDocumentItemMap);
			}
		}

		/// <summary>
		/// The type of the old item picks the overload. The new item is cast with as, so a
		/// mismatched type arrives there as null.
		/// </summary>
		protected virtual void ProcessUpdateTransaction(object oldItem, object newItem)
		{
			if (oldItem is FlowDocumentItemAction)
			{
				RefreshDiagramItem(oldItem as FlowDocumentItemAction, newItem as FlowDocumentItemAction);
			}
			else if (oldItem is FlowDocumentItemLink)
			{
				RefreshDiagramItem(oldItem as FlowDocumentItemLink, newItem as FlowDocumentItemLink);
			}
			else if (oldItem is FlowDocumentItemMap)
			{
				RefreshDiagramItem(oldItem as FlowDocumentItemMap, newItem as FlowDocumentItemMap);
			}
		}

		/// <summary>
		/// Finds the node by the old item's name and points it at the new item. Nothing happens if
		/// no node has that name.
		/// </summary>
		void RefreshDiagramItem(FlowDocumentItemAction flowDocumentItemActionOld, FlowDocumentItemAction flowDocumentItemActionNew)
		{
			IFlowNode flowNode = FindFlowNode(flowDocumentItemActionOld);

			if (flowNode is null)
				return;
			flowNode.Item = flowDocumentItemActionNew;
		}

		/// <summary>
		/// Only PropertyChange values are handled, and the named action's node is refreshed when
		/// the document still contains it.
		/// </summary>
		void ProcessUpdateMetaTransaction(object item)
		{
			if (item is PropertyChange actionPropertyChange)
			{
				if (FlowDocument.Actions.IndexOf(actionPropertyChange.ActionName) >= 0)
				{
					RefreshDiagramItem(FlowDocument.Actions[actionPropertyChange.ActionName]);
				}
				else if (item is FlowDocumentItemAction)
				{
					RefreshDiagramItem(item as FlowDocumentItemAction);
				}
				else if (item is FlowDocumentItemLink)
				{
					RefreshDiagramItem(item as FlowDocumentItemLink);
				}
				else if (item is FlowDocumentItemMap)
				{
					RefreshDiagramItem(item as FlowDocumentItemMap);
				}
			}
		}
		void RefreshDiagramItem(FlowDocumentItemAction flowDocumentItemAction)
		{
			IFlowNode flowNode = FindFlowNode(flowDocumentItemAction);

			flowNode?.Refresh();
		}
		void RefreshDiagramItem(FlowDocumentItemLink flowDocumentItemAction)
		{
			ControlFlowLinkBase actionFlowNode = FindLink(flowDocumentItemAction);

			actionFlowNode?.Refresh();
		}
		void RefreshDiagramItem(FlowDocumentItemMap flowDocumentItemAction)
		{
			ControlFlowLinkBase actionFlowNode = FindMapLink(flowDocumentItemAction);

			actionFlowNode?.Refresh();
		}

		void RefreshDiagramItem(FlowDocumentItemMap flowDocumentItemMapOld, FlowDocumentItemMap flowDocumentItemMapNew)
		{
			MapLink mapLink = FindMapLink(flowDocumentItemMapOld);
			if (mapLink is null)
				return;
			mapLink.Map = flowDocumentItemMapNew;
			mapLink.Refresh();
		}

		/// <summary>
		/// Bounds stored for this view win when the view exists and lists the action. Otherwise the
		/// item's own NodeBounds are used.
		/// </summary>
		private NodeBounds GetCorrectNodeBounds(FlowDocumentItemAction item)
		{
			NodeBoundsInfo boundsInfo;
			if (FlowDocument.Views.Contains(DefaultView.Name))
			{
				FlowDiagramInfo diagramInfo = FlowDocument.Views[DefaultView.Name];
				if (diagramInfo.Actions.Contains(item.Name))
				{
					boundsInfo = diagramInfo.Actions[item.Name].BoundsInfo;
				}
				else
				{
					boundsInfo = item.NodeBounds;
				}
			}
			else
			{
				boundsInfo = item.NodeBounds;
			}

			return GetCorrectNodeBounds(boundsInfo);
		}

		/// <summary>
		/// Falls back to a NodeBounds built from 0, 0, 40, 150 when no normal bounds are stored, so
		/// nodes always receive bounds.
		/// </summary>
		private NodeBounds GetCorrectNodeBounds(NodeBoundsInfo nodeBoundsInfo)
		{
			return nodeBoundsInfo.NormalBounds ?? new NodeBounds(0, 0, 40, 150);
		}

		/// <summary>
		/// A map counts as existing only when both the source and the destination side already
		/// carry it. A null node on either side gives false.
		/// </summary>
		protected bool DoesMapAlreadyExist(FlowDocumentItemMap map, GoTreeNode source, GoTreeNode destination)
		{
			if (source == null || destination == null)
				return false;
			bool src = DoesMapAlreadyExist(map, source, true);
			bool dst = DoesMapAlreadyExist(map, destination, false);
			return src && dst;
		}

		/// <summary>
		/// A map may hang off the box's collapsed outgoing or incoming port instead of the tree
		/// node, so that port's links are searched after the node's own links.
		/// </summary>
		bool DoesMapAlreadyExist(FlowDocumentItemMap map, GoTreeNode node, bool outgoing)
		{
			if (DoesMapAlreadyExist(map, node.Links))
			{
				return true;
			}
			GoContainer topNode = node.TopLevelObject as GoContainer;
			if (topNode == null)
			{
				return false;
			}
			GoPort port = outgoing ? topNode.CollapsedOutgoingPort : topNode.CollapsedIncomingPort;
			return DoesMapAlreadyExist(map, port.Links);
		}

		/// <summary>
		/// Matches by Equals on the map objects, not by their Start and End paths.
		/// </summary>
		bool DoesMapAlreadyExist(FlowDocumentItemMap map, IEnumerable<IGoLink> links)
		{
			return links.Any(link => link is MapLink mapLink && Equals(mapLink.Map, map));
		}

		/// <summary>
		/// Returns true only when the link sits among the source node's destination links and also
		/// among the target node's source links.
		/// </summary>
		protected bool DoesLinkAlreadyExist(FlowDocumentItemLink linkInQuestion, IFlowNode from, IFlowNode to)
		{
			bool found_src = false, found_dest = false;

			foreach (IGoLink link in from.DestinationLinks)
			{
				if (link is ControlFlowLinkBase cfLink && cfLink.Connector is object && cfLink.Connector.Equals(linkInQuestion))
				{
					found_src = true;
					break;
				}
			}

			foreach (IGoLink link in to.SourceLinks)
			{
				if (link is ControlFlowLinkBase cfLink && cfLink.Connector is object && cfLink.Connector.Equals(linkInQuestion))
				{
					found_dest = true;
					break;
				}
			}

			if (found_src && found_dest)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// fully qualified path which could be something like ObjectList[*].SubList[*].Obj to traverse depth of tree to node being sought
		/// </summary>
		private GoTreeNode GetTreeNode(string path, bool isSource)
		{
			string topObject;
			if (path.IndexOf('.') >= 0)
			{
				topObject = path.Substring(0, path.IndexOf('.'));
			}
			else
			{
				topObject = path;
			}

			var topNode = GetNode(topObject);
			return topNode?.GetTreeNode(path, isSource);
		}

        /// <summary>
        /// Returns false when there is no document or no undo manager.
        /// </summary>
        public override bool CanUndo()
		{
			if (FlowDocument == null || FlowDocument.UndoManager == null)
				return false;
			return FlowDocument.UndoManager.CanUndo;
		}

        public override bool CanRedo()
		{
			if (FlowDocument == null || FlowDocument.UndoManager == null)
				return false;
			return FlowDocument.UndoManager.CanRedo;
		}

		/// <summary>
		/// Undo and Redo go straight to the document's undo manager, which must exist.
		/// </summary>
		public void Undo(int commandCount)
		{
			FlowDocument.UndoManager.Undo(commandCount);
		}

		public void Redo(int commandCount)
		{
			FlowDocument.UndoManager.Redo(commandCount);
		}

		/// <summary>
		/// A missing template is loaded by name and stored on the item, so later calls reuse it.
		/// For BaseFlowNode nodes the sizes, sort flag and title are set up, and the item is
		/// attached last.
		/// </summary>
		public virtual IFlowNode RecreateNode(IFlowDocumentItem taskItem)
		{
			var item = (FlowDocumentItemAction)taskItem;

				
			if(item.ActionTemplate == null)
				item.ActionTemplate = FlowTemplateLoader.Instance.Get(item.ActionTemplateName);


			var node = CreateNode(item.ActionTemplate, item.Name, item.IsSharedItem);

			if (node is BaseFlowNode dataFlowNode)
			{
				SetSizes(item, dataFlowNode);

				dataFlowNode.ShowNewElement = true;
				dataFlowNode.IsSorted = item.NodeBounds.NormalBounds.IsSorted;
				
				dataFlowNode.Text = item.Name;
			}

			node.Item = item;

			return node;
		}

		/// <summary>
		/// Copies each size that the template's NodeSizeInfo provides. Any size left null keeps the
		/// node's own value.
		/// </summary>
		protected static void SetSizes(FlowDocumentItemAction item, BaseFlowNode dataFlowNode)
		{
			if (item.ActionTemplate.NodeSizeInfo.DefaultCollapsedSize != null)
				dataFlowNode.DefaultCollapsedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.DefaultCollapsedSize.Width, item.ActionTemplate.NodeSizeInfo.DefaultCollapsedSize.Height);
			if (item.ActionTemplate.NodeSizeInfo.DefaultExpandedSize != null)
				dataFlowNode.DefaultExpandedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.DefaultExpandedSize.Width, item.ActionTemplate.NodeSizeInfo.DefaultExpandedSize.Height);
			if (item.ActionTemplate.NodeSizeInfo.MaxCollapsedSize != null)
				dataFlowNode.MaximumCollapsedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.MaxCollapsedSize.Width, item.ActionTemplate.NodeSizeInfo.MaxCollapsedSize.Height);
			if (item.ActionTemplate.NodeSizeInfo.MinCollapsedSize != null)
				dataFlowNode.MinimumCollapsedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.MinCollapsedSize.Width, item.ActionTemplate.NodeSizeInfo.MinCollapsedSize.Height);
			if (item.ActionTemplate.NodeSizeInfo.MinExpandedSize != null)
				dataFlowNode.MinimumExpandedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.MinExpandedSize.Width, item.ActionTemplate.NodeSizeInfo.MinExpandedSize.Height);
			if (item.ActionTemplate.NodeSizeInfo.MaxExpandedSize != null)
				dataFlowNode.MaximumExpandedSize = new SizeF(item.ActionTemplate.NodeSizeInfo.MaxExpandedSize.Width, item.ActionTemplate.NodeSizeInfo.MaxExpandedSize.Height);
		}

		/// <summary>
		/// An unchanged name returns straight away and skips the final Refresh. An invalid or
		/// already used name shows an error and leaves the document as it was. In every other case
		/// the node is refreshed from its item, so after a rejected name it shows the name its item
		/// still holds.
		/// </summary>
		protected virtual void RaiseNodeTextChanged(IFlowNode node, string text)
		{
			SuspendsUpdates = true;
			try
			{
				string oldName = node.Item.Name;
				if (text == oldName)
				{
					return;
				}

				if (!Common.IsValidName(text))
				{
					InfoBox.ShowError(String.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, text));
				}
				else if (IsActionAlreadyExist(oldName, text))
				{
					InfoBox.ShowError(String.Format(Localizable.Messages.CannotRenameToP0_AnotherActionWithThatNameAlreadyExists.Text, text));
				}
				else
				{
					HandleObjectRename(text, node.Item.Name);
				}
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				SuspendsUpdates = false;
			}
			node.Refresh();
		}

		/// <summary>
		/// Works like the rename path: an unchanged comment returns without refresh, otherwise the
		/// document records the old and the new comment.
		/// </summary>
		protected virtual void RaiseNodeAnnotationChanged(IFlowNode node, string text)
        {
            SuspendsUpdates = true;

            try
            {
                string existingComment = node.Item.ItemData.Comment;

                if (text == existingComment)
                {
                    return;
                }

                HandleObjectAnnotationChange(node.Item.Name, text, node.Item.ItemData.Comment);
            }
            catch (TransferException tEx)
            {
                InfoBox.ShowError(tEx);
            }
            finally
            {
                SuspendsUpdates = false;
            }
            node.Refresh();
        }

        /// <summary>
        /// Only the new name is checked. Renaming to the current name never gets this far, because
        /// that case returns earlier.
        /// </summary>
        public virtual bool IsActionAlreadyExist(string oldName, string newName)
        {
            return FlowDocument.Actions.Contains(newName);
        }

		protected virtual void HandleObjectRename(string newName, string oldName)
		{
			FlowDocument.ObjectRenamed(newName, oldName);
		}

        protected virtual void HandleObjectAnnotationChange(string node, string newComment, string oldComment)
        {
            FlowDocument.AnnotationChanged(node, newComment, oldComment);
        }
        
        /// <summary>
        /// An element rename is followed by a full RefreshDiagram, because the element name can
        /// appear on more than one shape.
        /// </summary>
        void RaiseNodeElementTextChanged(IFlowNode node, FlowTreeNode elementNode, string text)
		{
			SuspendsUpdates = true;
			try
			{
				string oldName = elementNode.MetaElement.Name;
				if (text == oldName)
				{
					return;
				}

				if (!Common.IsValidName(text))
				{
					InfoBox.ShowError(String.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, text));
				}
				else
				{
					FlowDocument.RenameElement(node.Item.Name, text, oldName);
					RefreshDiagram();
				}
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				SuspendsUpdates = false;
			}

			node.Refresh();
		}

		internal void RaiseBoundsChanged(IFlowNode flowNode)
		{
			var items = new List<IFlowNode> { flowNode };
			RaiseBoundsChanged(items);
		}

		/// <summary>
		/// Skipped when document updates are suspended or the selection is empty. All nodes go into
		/// one transaction tagged with this view. For each node the bounds from before are kept,
		/// the live bounds are read, stored in the view or item and recorded as the new bounds.
		/// </summary>
		public void RaiseBoundsChanged(List<IFlowNode> selection)
		{
			if (SuspendFlowDocumentUpdates || selection.Count == 0 )
                return;
			
			var items = new FlowDocumentTransaction { CurrentView = DefaultView.Name };
			foreach (IFlowNode iflowNode in selection)
			{
				var propertyChange = new PropertyChange
				{
					ActionType = TransactionActionType.BoundsChange,
					ActionName = iflowNode.Item.Name,
					BoundsBefore = GetOldNodeBounds(iflowNode, FlowDocument)
				};

                var boundsInfo = new NodeBoundsInfo(GetNewNodeBounds(iflowNode));
				StoreNodeBounds(iflowNode, boundsInfo, FlowDocument);
				propertyChange.Bounds = boundsInfo;

				items.Items.Add(new TransactionItem(propertyChange, TransactionActionType.BoundsChange, null));
			}

			items.Description = Localizable.Strings.MoveResize + items.BuildText();
			ApplyChanges(items);
		}

		/// <summary>
		/// Writes with observing turned off. A TransferException is shown instead of thrown, and
		/// observing is turned back on in finally.
		/// </summary>
		private void ApplyChanges(FlowDocumentTransaction items)
		{
			try
			{
				IsObserving = false;
				FlowDocument.ApplyChanges(items);
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				IsObserving = true;
			}
		}

		/// <summary>
		/// Left and Top align to the smallest value, Bottom and Right to the largest. For example,
		/// Left with X values 10, 40 and 25 moves all three nodes to X = 10, and Right with Right
		/// edges 100 and 140 moves both to 140. The selection must not be empty, or Min and Max
		/// throw.
		/// </summary>
		public void Align(IFlowNode[] selection, NodeSide side)
		{
			var items = new FlowDocumentTransaction { CurrentView = DefaultView.Name };
			float min = (side == NodeSide.Top || side == NodeSide.Left) ? selection.Min(item => GetSide(item, side)) : selection.Max(item => GetSide(item, side));

			foreach (IFlowNode flowNode in selection)
			{
				PropertyChange propertyChange = ChangePosition(side, min, flowNode);

				flowNode.Item.NodeBounds = propertyChange.Bounds;

				items.Items.Add(new TransactionItem(propertyChange, TransactionActionType.BoundsChange, null));
			}

			items.Description = String.Format(Localizable.Strings.AlignP0, side);
			ApplyChanges(items);
		}

		/// <summary>
		/// Starts from the node's current bounds for this view and changes only the chosen side.
		/// </summary>
		PropertyChange ChangePosition(NodeSide side, float min, IFlowNode node)
		{
			var result = new PropertyChange { ActionType = TransactionActionType.BoundsChange, ActionName = node.Item.Name, BoundsBefore = GetOldNodeBounds(node, FlowDocument) };

			var bounds = new NodeBoundsInfo(result.BoundsBefore);
			SetSide(bounds, side, min);
			result.Bounds = bounds;

			return result;
		}

		/// <summary>
		/// Sets the requested side of NormalBounds to the target value, and any other side value
		/// leaves it unchanged.
		/// </summary>
		void SetSide(NodeBoundsInfo newBounds, NodeSide side, float min)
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
				default:
					break;
			}
		}

		/// <summary>
		/// Reads the side from the item's own NodeBounds, not from view bounds. Left and any side
		/// not listed both return X.
		/// </summary>
		float GetSide(IFlowNode flowNode, NodeSide side)
		{
			NodeBounds bounds = flowNode.Item.NodeBounds.NormalBounds;
			switch (side)
			{
				case NodeSide.Top:
					return bounds.Y;
				case NodeSide.Right:
					return bounds.Right;
				case NodeSide.Bottom:
					return bounds.Bottom;
				default:
					return bounds.X;
			}
		}

		/// <summary>
		/// Writes to this view's entry when the view lists the action. When this diagram has no
		/// view of its own, the bounds go to the item's NodeBounds.
		/// </summary>
		private void StoreNodeBounds(IFlowNode flowNode, NodeBoundsInfo newNodeBoundsInfo, FlowDocument document)
		{
			if (document.Views.Contains(DefaultView.Name))
			{
                FlowDiagramInfo currentView = document.Views[DefaultView.Name];
				if (currentView.Actions.Contains(flowNode.Item.Name))
				{
					currentView.Actions[flowNode.Item.Name].BoundsInfo = newNodeBoundsInfo;
					return;
				}
			}
			else
			{
				flowNode.Item.NodeBounds = newNodeBoundsInfo;
			}
		}


		/// <summary>
		/// Passes the action to the document, and errors are shown instead of thrown.
		/// </summary>
		internal void RaiseActionChanged(FlowDocumentItemAction flowDocumentItemAction)
		{
			try
			{
				FlowDocument.Update(flowDocumentItemAction);
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
		}

		/// <summary>
		/// The map replacement runs with observing turned off and diagram updates suspended, so the
		/// document's reaction does not feed back into OnChanged.
		/// </summary>
		internal void RaiseMapChanged(FlowDocumentItemMap map)
		{
			try
			{
				IsObserving = false;
				SuspendsUpdates = true;
				FlowDocument.Replace(map);
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				SuspendsUpdates = false;
				IsObserving = true;
			}
		}

		internal void RaiseBoundsLinkChanged(IBoundsLink link)
		{
		}

		/// <summary>
		/// Same protection as RaiseMapChanged, for control-flow links.
		/// </summary>
		protected internal void RaiseLinkChanged(FlowDocumentItemLink link)
		{
			try
			{
				IsObserving = false;
				SuspendsUpdates = true;
				FlowDocument.Replace(link);

			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				SuspendsUpdates = false;
				IsObserving = true;
			}
		}

		/// <summary>
		/// Prefers this view's stored bounds and falls back to the item's NodeBounds, also when the
		/// view entry holds null. Either way a new NodeBoundsInfo is returned.
		/// </summary>
		NodeBoundsInfo GetOldNodeBounds(IFlowNode iFlowNode, FlowDocument document)
		{
			NodeBoundsInfo oldBoundsInfo = null;
			if (document.Views.Contains(DefaultView.Name))
			{
                FlowDiagramInfo currentView = document.Views[DefaultView.Name];
				if (currentView.Actions.Contains(iFlowNode.Item.Name))
				{
					oldBoundsInfo = currentView.Actions[iFlowNode.Item.Name].BoundsInfo; 
				}
			}

			if (oldBoundsInfo is null)
				oldBoundsInfo = iFlowNode.Item.NodeBounds;
			
			return new NodeBoundsInfo(oldBoundsInfo);
		}

		/// <summary>
		/// Takes position and size from the node's live ContainerBounds. The expanded and sorted
		/// flags are read only from BaseFlowNode nodes, and other nodes keep NodeBounds defaults.
		/// </summary>
		NodeBounds GetNewNodeBounds(IFlowNode iflowNode)
		{
			NodeBounds bounds = new NodeBounds();

			RectangleF rectangleF = iflowNode.ContainerBounds;
			if (iflowNode is BaseFlowNode)
			{
				bounds.IsExpanded = ((BaseFlowNode)iflowNode).IsExpanded;
				bounds.IsSorted = ((BaseFlowNode)iflowNode).IsSorted;
			}

			bounds.Height = rectangleF.Height;
			bounds.Width = rectangleF.Width;
			bounds.X = rectangleF.X;
			bounds.Y = rectangleF.Y;
			return bounds;
		}

		public bool ShowsParametersInParamterMode(FlowDocumentItemAction action)
		{
			return action.TemplateType != FlowActionTemplateType.Container;
		}

		/// <summary>
		/// Ignored while SuspendsUpdates is set, so changes made by this class do not echo back.
		/// The base handler runs before the translation into document changes.
		/// </summary>
		protected override void OnChanged(GoChangedEventArgs evt)
		{
			if (SuspendsUpdates)
			{
				return;
			}

			base.OnChanged(evt);

			//text changed in node elements
			if (evt.Hint == ChangedObjectHint && evt.SubHint == ChangedTextSubHint)
			{
				// The text's parent decides which edit this is: a FlowTreeNode parent means an
				// element rename, an annotation node means a comment change, and any other flow
				// node means an action rename. Text under a MapLink replaces that map in the
				// document.
				var flowNode = GetParent((GoText)evt.Object);
				FlowTreeNode elementNode;
				if ((flowNode is object))
				{
					elementNode = evt.GoObject.Parent as FlowTreeNode;

					if (elementNode is object)
					{
						RaiseNodeElementTextChanged(flowNode, elementNode, ((GoText)evt.Object).Text);
					}
					else if (flowNode is AnnotationFlowNode)
                    {
                        RaiseNodeAnnotationChanged(flowNode, ((GoText)evt.Object).Text);
                    }
					else
					{
						RaiseNodeTextChanged(flowNode, ((GoText)evt.Object).Text);
					}
				}
				else if (((GoText)evt.Object).ParentNode is MapLink)
				{
					RaiseMapChanged((((GoText)evt.Object).ParentNode as MapLink).Map);
				}
			}
			// resizing and repositioning of a GoContainer
			else if (evt.Hint == ChangedObjectHint && evt.SubHint == ChangedBoundsSubHint && evt.Object is IFlowNode)
			{
				RaiseBoundsChanged(evt.Object as IFlowNode);
			}
			else if (evt.Hint == ChangedObjectHint && evt.SubHint == ChangedChildrenSubHint && evt.Object is IFlowNode)
			{
				RaiseBoundsChanged(evt.Object as IFlowNode);
			}
			else if (evt.Hint == ChangedObjectHint && evt.SubHint == ChangedDynamicSubHint && evt.Object is IFlowNode)
			{
				RaiseBoundsChanged(evt.Object as IFlowNode);
			}
		}

		/// <summary>
		/// Climbs ParentNode links until it reaches an IFlowNode. The self-parent test ends the
		/// walk when ParentNode returns the object itself, which would otherwise loop forever.
		/// Returns null when there is no flow node above.
		/// </summary>
		IFlowNode GetParent(GoObject goNode)
		{
			GoObject targetNode = goNode.ParentNode;

			while (!(targetNode is IFlowNode) && targetNode is object && targetNode != targetNode.ParentNode)
			{
				targetNode = targetNode.ParentNode;
			}

			return targetNode as IFlowNode;
		}

		/// <summary>
		/// When an end of the link is a header node, the connector end is set to the name of the
		/// item on the top-level node behind it.
		/// </summary>
		protected virtual void AddLink(FlowDocument flowDocument, IFlowLink link)
		{
			var controlFlowLink = (ControlFlowLinkBase)link;
			if (controlFlowLink.FromNode is HeaderNodeBase)
			{
				link.Connector.Start = (((IFlowNode)controlFlowLink.FromNode.GoObject.TopLevelObject).Item).Name;
			}
            
			if (controlFlowLink.ToNode is HeaderNodeBase)
			{
				link.Connector.End = (((IFlowNode)controlFlowLink.ToNode.GoObject.TopLevelObject).Item).Name;
			}
		}

		protected virtual void AddTask(FlowDocument flowDocument, IFlowNode node)
		{
			flowDocument.AddAction(node.Item, true);
		}

		/// <summary>
		/// Removals arrive as a transaction and take the same path as every other change.
		/// </summary>
		public void OnRemove(FlowDocumentTransaction items)
		{
			RefreshDiagram(items);
		}

		void RemoveFromDiagram(FlowDocumentItemMap itemMap)
		{
			MapLink mapLink = FindMapLink(itemMap);
			if (mapLink is object)
			{
				Remove(mapLink);
			}
		}
		void RemoveFromDiagram(FlowDocumentItemLink itemLink)
		{
			IFlowLink link = FindLink(itemLink);
			if (link is object)
			{
				Remove((GoObject)link);
			}
		}
		void RemoveFromDiagram(FlowDocumentItemAction itemAction)
		{
			IFlowNode node = FindFlowNode(itemAction);
			if (node is object)
			{
				Remove((GoObject)node);
			}
		}

		void RefreshDiagramItem(FlowDocumentItemLink flowDocumentItemLinkOld, FlowDocumentItemLink flowDocumentItemLinkNew)
		{
			IFlowLink flowLink = FindLink(flowDocumentItemLinkOld);
			if (flowLink is null)
				return;
			flowLink.Connector = flowDocumentItemLinkNew;
			flowLink.Refresh();
		}

		/// <summary>
		/// Matches on Start and End only, and the first match wins. Links without a connector are
		/// skipped.
		/// </summary>
		public IFlowLink FindLink(FlowDocumentItemLink itemLink)
		{
			return Links.Cast<IFlowLink>().Where(link => link.Connector is object).FirstOrDefault(link => link.Connector.Start == itemLink.Start && link.Connector.End == itemLink.End);
		}

		public IFlowNode FindFlowNode(Transfer.FlowDocumentItemAction itemAction)
		{
			return FindFlowNode(itemAction.Name);
		}

		/// <summary>
		/// An exact, case-sensitive match on the item name, returning null when nothing matches.
		/// </summary>
		public IFlowNode FindFlowNode(string nodeName)
		{
			return Tasks.FirstOrDefault(node => node.Item.Name == nodeName);
		}

		/// <summary>
		/// A case-insensitive substring match. A null or empty text yields every node, and "ord"
		/// for example matches "LoadOrders".
		/// </summary>
		public IEnumerable<IFlowNode> SearchFlowNode(string partialName)
		{
			foreach (IFlowNode node in Tasks)
				if (string.IsNullOrEmpty(partialName) || node.Item.Name.ToLower().Contains(partialName.ToLower()))
					yield return node;
		}

		/// <summary>
		/// A null map gives null. Otherwise maps are matched by their Start and End paths.
		/// </summary>
		public MapLink FindMapLink(FlowDocumentItemMap itemMap)
		{
			if (itemMap is null)
				return null;
			return Maps.FirstOrDefault(mapLink => mapLink.Map.Start == itemMap.Start && mapLink.Map.End == itemMap.End);
		}

		public MapLink FindMapLink(string start, string end)
		{
			return Maps.FirstOrDefault(mapLink => mapLink.Map.Start == start && mapLink.Map.End == end);
		}

		/// <summary>
		/// Points the node found under the old item's name at the changed item. Unknown actions are
		/// ignored.
		/// </summary>
		public void OnModifyAction(FlowDocumentItemAction beforeChange, FlowDocumentItemAction afterChange, FlowDocumentItemMap[] mapsToRemove)
		{
			IFlowNode node = FindFlowNode(beforeChange);
			if (node is null)
				return;
			node.Item = afterChange;
		}

		/// <summary>
		/// Swaps in the changed map and redraws. Unknown maps are ignored.
		/// </summary>
		public void OnModifyMap(FlowDocumentItemMap beforeChange, FlowDocumentItemMap afterChange)
		{
			MapLink link = FindMapLink(beforeChange);
			if (link is null)
			{
				return;
			}
			link.Map = afterChange;
			link.Refresh();
		}

		/// <summary>
		/// Looks the node up by its new name, so it is found only if its item already carries that
		/// name. The previous IsObserving value is put back, not forced to true.
		/// </summary>
		public virtual void OnRenameAction(string newName, string oldName)
		{
			bool wasObserving = IsObserving;
			try
			{
				IsObserving = false;

				IFlowNode flowNode = FindFlowNode(newName);
				if (flowNode is null)
				{
					return;
				}
				flowNode.Refresh();
			}
			finally
			{
				IsObserving = wasObserving;
			}
		}

		void OnRenameAction(PropertyChange actionPropertyChange)
		{
			OnRenameAction(actionPropertyChange.ActionName, actionPropertyChange.NameBefore);
		}

		public void OnBoundsChange(FlowDocumentTransaction items, NodeBounds[] oldBounds)
		{
			try
			{
				IsObserving = false;
			}
			finally
			{
				IsObserving = true;
			}
		}

		/// <summary>
		/// Applies bounds coming from the document to the named node, and leaves observing as it
		/// was found.
		/// </summary>
		public void OnBoundsChange(PropertyChange propChange)
		{
			bool wasObserving = IsObserving;
			try
			{
				IsObserving = false;
				IFlowNode flowNode = FindFlowNode(propChange.ActionName);
				if (flowNode is object)
				{
					ResetBounds(flowNode, propChange.Bounds);
				}
			}
			finally
			{
				IsObserving = wasObserving;
			}
		}

		/// <summary>
		/// For BaseFlowNode nodes, updates are suspended while the node is expanded or collapsed.
		/// The bounds are set after that step so the expand state cannot override them. The sort
		/// flag is restored last, and updates are resumed in finally.
		/// </summary>
		void ResetBounds(IFlowNode node, NodeBoundsInfo newBoundsInfo)
		{
			try
			{
				NodeBounds newBounds = GetCorrectNodeBounds(newBoundsInfo);

				if (node is BaseFlowNode)
				{
					((GoContainer)node).SuspendsUpdates = true;

					if (newBounds.IsExpanded)
					{
						((BaseFlowNode)node).Expand();
					}
					else
					{
						((BaseFlowNode)node).Collapse();
					}
				}

				node.ContainerBounds = new RectangleF(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);

				if (node is BaseFlowNode)
					((GoContainer)node).IsSorted = newBoundsInfo.NormalBounds.IsSorted;
			}
			finally
			{
				if (node is BaseFlowNode)
					((GoContainer)node).SuspendsUpdates = false;
			}
		}
		/// <summary>
		/// The selected IDE document must implement ISupportsVerify or the cast throws. When it has
		/// no verify object nothing runs.
		/// </summary>
		internal void VerifyItem(FlowDocumentItemAction item)
		{
			ISupportsVerify at = (ISupportsVerify)IdeManager.Instance.SelectedDocument;
			if (at.VerifyObject == null)
				return;
			Verifier.RunVerify(at.VerifyObject, Localizable.Strings.ActionErrors, item.Name, false);
		}

		/// <summary>
		/// Observer entry point for document transactions. TransferException is shown instead of
		/// thrown.
		/// </summary>
		public void DocumentModified(DocumentTransactionBase transaction)
		{
			IsObserving = false;
			try
			{
				RefreshDiagram(transaction);
			}
			catch (TransferException tEx)
			{
				InfoBox.ShowError(tEx);
			}
			finally
			{
				IsObserving = true;
			}
		}

		/// <summary>
		/// Cleared around rebuilds and around this class's own document writes, and set again
		/// afterwards.
		/// </summary>
		public bool IsObserving { get; set; }

		/// <summary>
		/// True when the default view is missing, disposed, being disposed or not attached to a
		/// parent control. The add methods check this before touching the view.
		/// </summary>
		public bool IsViewUnavailable => DefaultView == null ||
		                                 DefaultView.IsDisposed ||
		                                 DefaultView.Disposing ||
		                                 DefaultView.Parent == null;
	}
}
