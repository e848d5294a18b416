/*
 * Turns user gestures on a flow diagram into edits of the FlowDocument owned by the
 * DiagramDocumentFlowBase. The gestures covered are selection, clipboard, keyboard navigation,
 * link drawing, and drops from the toolbox, database browser, file system, project tree and API
 * browser. Drops and drawn links become FlowDocumentItemAction, map or link objects handed to
 * FlowDocument through AddAction, InsertAction, AddMap, AddLink or RemoveItems, and a link the
 * user drew is removed from the diagram in each case. Editing an action opens a modeless
 * ActionEditorForm or FormSharedAction; IsFrozen disables and dims the view until that form's
 * FormClosed handler clears it. The editor's location, size and window state are stored in
 * JaldaLinContext.UserContext defaults, with size kept per action template. Drag-over and drop
 * code share _DraggedOverTreeNode and the same fudge-offset hit test, so the node highlighted
 * during a drag is the one a drop inserts into.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using IWshRuntimeLibrary;
using Northwoods.Go;
using Northwoods.Go.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Base view for flow diagrams; subclasses extend it through virtual hooks such as
	/// GetContextSpecificCommands, HandleGoObjectDoubleClick, ReplaceItem, ItemDataValid and the
	/// virtual Drop methods, which all return the action they added.
	/// </summary>
	public abstract class DiagramViewFlowBase : DiagramViewBase
	{
		/// <summary>
		/// Item of the top-level flow node whose editor was last opened through
		/// ShowEditor(GoObject); it is not cleared when the editor closes.
		/// </summary>
		protected FlowDocumentItemAction _CurrentlyEditingObject;
		/// <summary>
		/// Open action editor, or null when none is open; SaveEditorLocationDimensions and
		/// ShowEditors treat null as "no editor", and the FormClosed handler resets it to null.
		/// </summary>
		protected ActionEditorForm _EditorForm;
		/// <summary>
		/// Open shared-action editor, set by ShowSharedEditor and reset to null by its FormClosed
		/// handler.
		/// </summary>
		private FormSharedAction _SharedEditorForm;
		/// <summary>
		/// Re-entrancy guard for OnFlowLinkCreated: it stays true while a drawn link is being
		/// converted, so a LinkCreated raised during that work is ignored.
		/// </summary>
		protected bool _Suspend;
		/// <summary>
		/// Rebuilt on every background right-click by BuildPopupMenu, so it always reflects the
		/// current context commands.
		/// </summary>
		private PopupMenuBase PopupMenu;
		/// <summary>
		/// Keys for user defaults. The location and state keys are shared by every editor, while
		/// the two size keys get the action template name appended, so each template remembers its
		/// own editor size.
		/// </summary>
		private const string _EditorLocationX = "EditorLocationX";
		private const string _EditorLocationY = "EditorLocationY";
		private const string _EditorSizeWidth = "EditorSizeWidth";
		private const string _EditorSizeHeight = "EditorSizeHeight";
		private const string _EditorState = "EditorState";
		/// <summary>
		/// Local value returned by UseOrthogonalLinks; the setter also writes the diagram
		/// document's default.
		/// </summary>
		private bool _UseOrthogonalLlinks = false;
		/// <summary>
		/// Shared static font and brush used by Drawwatermark, created once for all instances.
		/// </summary>
		private static readonly Font _WatermarkFont = new Font(Control.DefaultFont.FontFamily, 20, FontStyle.Bold, GraphicsUnit.Pixel);
		private static readonly Brush _WatermarkBrush = new SolidBrush(Color.FromArgb(100, Color.CadetBlue));

        /// <summary>
        /// Document-space offset added to the cursor point before PickObject in drag-over
        /// highlighting and in both drop insert paths, so highlighting and insertion test the same
        /// point.
        /// </summary>
        public const int DragFudgeFactorY = 24;
		public const int DragFudgeFactorX = 6;

        /// <summary>
        /// Tree node most recently under a toolbox or table drag. When the pointer reaches a
        /// different node the old node's ports are unhighlighted before this field is replaced.
        /// After unhighlighting, the field still keeps the last node.
        /// </summary>
        private GoTreeNode _DraggedOverTreeNode;
		/// <summary>
		/// Translucent black painted over the view by OnPaint while IsFrozen is true.
		/// </summary>
		private readonly Color backGroundColor = Color.FromArgb(80, Color.Black);

        /// <summary>
        /// Hooks the GoDiagram view events to this class's handlers and sets hover, shadow and
        /// context-click options; every handler lives in this class.
        /// </summary>
        protected DiagramViewFlowBase()
		{

			ObjectDoubleClicked += FlowDiagramViewBase_ObjectDoubleClicked;
			LinkCreated += FlowDiagramViewBase_LinkCreated;
			HoverDelay = 250;
			SelectionDeleting += FlowDiagramViewBase_SelectionDeleting;
			SelectionMoved += DiagramViewFlowBase_SelectionMoved;

			ShadowColor = Color.FromArgb(125, Color.Black);

			ContextClickSingleSelection = false;
			ObjectHover += DiagramViewFlowBase_ObjectHover;
			BackgroundHover += DiagramViewFlowBase_BackgroundHover;
			DragsRealtime = false;
		}

		/// <summary>
		/// True when at least one IFlowNode is selected; copy and cut depend on this, so links
		/// alone can't be copied.
		/// </summary>
		private bool AnyActionSelected => Selection.OfType<IFlowNode>().Any();

		/// <summary>
		/// Delete also accepts selected IFlowLink objects, unlike copy and cut.
		/// </summary>
		private bool AnyLinkOrActionSelected => Selection.Any(obj => obj is IFlowNode || obj is IFlowLink);

		public virtual Control ContextControl => this;

		public DiagramDocumentFlowBase DiagramDocument
		{
			get
			{
				return base.DiagramDocument as DiagramDocumentFlowBase;
			}
		}

		/// <summary>
		/// Casts Document directly, so a document of another type throws, whereas DiagramDocument
		/// uses "as" and yields null.
		/// </summary>
		public FlowDocument FlowDocument => ((DiagramDocumentFlowBase)Document).FlowDocument;

		public DocumentMetaObject DocumentMetaObject
		{
			get
			{
				return FlowDocument.MapStartMeta;
			}
		}

		/// <summary>
		/// Set by ObjectHover to the hovered object and cleared by BackgroundHover.
		/// </summary>
		private GoObject CurrentlyHoveringObject { get; set; }

		public BaseFlowNode CurrentlyHoveringFlowNode
		{
			get
			{
				// Hovering over a child part such as a tree row resolves to its top-level object,
				// so the result is non-null only when that object is a BaseFlowNode.
				return CurrentlyHoveringObject?.TopLevelObject as BaseFlowNode;
			}
		}

		public bool IsHoveringOverFlowNode
		{
			get
			{
				return CurrentlyHoveringFlowNode != null;
			}
		}

		/// <summary>
		/// SelectionDeleting handler; collects the selection as a Remove transaction labelled
		/// "Delete" and lets ProcessDelete apply it.
		/// </summary>
		protected virtual void FlowDiagramViewBase_SelectionDeleting(object sender, CancelEventArgs e)
		{
			var items = GetSelectedItems(TransactionActionType.Remove, "Delete");
			ProcessDelete(e, items);
		}

		/// <summary>
		/// Applies a deletion to the document instead of letting the view delete objects itself. An
		/// empty transaction means no flow node, map or link was selected; each selected
		/// FlowTreeNode is then removed by object path, and the method returns without cancelling.
		/// A non-empty transaction is removed in one RemoveItems call and the view's own deletion
		/// is cancelled. If RemoveElement or RemoveItems throws a TransferException, the error is
		/// shown and the deletion is also cancelled.
		/// </summary>
		protected void ProcessDelete(CancelEventArgs e, FlowDocumentTransaction items)
		{
			try
			{
				if (items.Items.Count == 0)
				{
					foreach (GoObject go in Selection)
					{
						FlowTreeNode node = go as FlowTreeNode;

						if (node != null)
						{
							FlowDocument.RemoveElement(node.ObjectPath);
						}
					}

					return;
				}
				else
				{
					DiagramDocument.FlowDocument.RemoveItems(items);
				}
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(ex);
			}

			// Reached after RemoveItems or after a caught TransferException; cancelling keeps the
			// diagram objects, so the document change alone decides what disappears.
			e.Cancel = true;
		}

		/// <summary>
		/// Wraps every recognised selected object in a transaction with the given action type.
		/// Types are tested in this order and "continue" makes the first match win: flow node item,
		/// then MapLink map, then DataModel2Link relationship connector, then any other IFlowLink
		/// connector. Other objects, such as tree rows, are skipped, and an empty selection gives
		/// an empty transaction.
		/// </summary>
		public FlowDocumentTransaction GetSelectedItems(TransactionActionType actionType, string description)
		{
			var transaction = new FlowDocumentTransaction { Description = description };

			foreach (GoObject current in Selection)
			{
				var node = current as IFlowNode;
				if (node != null)
				{
					DataModel2NodeVirtual dataModel2NodeVirtual = node as DataModel2NodeVirtual;
					if (dataModel2NodeVirtual != null)
					{
						// Virtual data model nodes look up their cache info by item name and store
						// it in ItemData.Tag before the item joins the transaction.
						var info = dataModel2NodeVirtual.VirtualDocument.GetCacheInfo(node.Item.Name);
                        ((FlowItemDataBase)node.Item.ItemData).Tag = info;
					}
					transaction.Items.Add(node.Item, actionType);
					continue;
				}

				var mapLink = current as MapLink;
				if (mapLink != null)
				{
					transaction.Items.Add(mapLink.Map, actionType);
					continue;
				}

				var relationshipLink = current as DataModel2Link;
				if (relationshipLink != null)
				{
					transaction.Items.Add(relationshipLink.RelationshipConnector, actionType);
					continue;
				}

				var link = current as IFlowLink;
				if (link != null)
				{
					transaction.Items.Add(link.Connector, actionType);
				}
			}

			return transaction;
		}

		/// <summary>
		/// Reports new bounds only for moved flow nodes; links and other selected objects are left
		/// out of the list.
		/// </summary>
		private void DiagramViewFlowBase_SelectionMoved(object sender, EventArgs e)
		{
			var nodes = Selection.OfType<IFlowNode>().ToList();
			DiagramDocument.RaiseBoundsChanged(nodes);
		}

		private void DiagramViewFlowBase_ObjectHover(object sender, GoObjectEventArgs e)
		{
			CurrentlyHoveringObject = e.GoObject;
		}

		private void DiagramViewFlowBase_BackgroundHover(object sender, GoInputEventArgs e)
		{
			CurrentlyHoveringObject = null;
		}

		/// <summary>
		/// Parameterless undo and redo go through the diagram document; the counted overloads
		/// further down call the UndoManager directly and then refresh.
		/// </summary>
		public override void Undo()
		{
			DiagramDocument.Undo();
		}

		public override void Redo()
		{
			DiagramDocument.Redo();
		}

		/// <summary>
		/// Copy and cut need a selected action; delete, below, also accepts links.
		/// </summary>
		public override bool CanEditCopy()
		{
			return AnyActionSelected;
		}

		public override bool CanEditDelete()
		{
			return AnyLinkOrActionSelected;
		}

		public override bool CanEditCut()
		{
			return AnyActionSelected;
		}

		/// <summary>
		/// When FlowDocument returns null, paste is reported as unavailable rather than throwing.
		/// </summary>
		public override bool CanEditPaste()
		{
			return FlowDocument?.Clipboard.CanPaste ?? false;
		}

		/// <summary>
		/// Cut builds a Remove transaction and copy an Insert transaction from the same selection;
		/// any exception is shown and not rethrown.
		/// </summary>
		public override void EditCut()
		{
			try
			{
				FlowDocument.Clipboard.Cut(GetSelectedItems(TransactionActionType.Remove, Strings.Cut));
			}
			catch (Exception e)
			{
				InfoBox.ShowError(e);
			}
		}

		public override void EditCopy()
		{
			try
			{
				FlowDocument.Clipboard.Copy(GetSelectedItems(TransactionActionType.Insert, "Copy"));
			}
			catch (Exception e)
			{
				InfoBox.ShowError(e);
			}
		}

        public void CreateSubflow()
        {
            // Only builds the Insert transaction over the current selection; its return value is
            // not used here.
            GetSelectedItems(TransactionActionType.Insert, "CreateSubflow");
        }

        /// <summary>
        /// Pastes with DiagramDocument.Pasting set for the whole operation; the finally block
        /// clears the flag even when Paste or RefreshDiagram throws.
        /// </summary>
        public override void EditPaste()
		{
			try
			{
				DiagramDocument.Pasting = true;
				// Pastes into the document view named after this control when FlowDocument has
				// one, otherwise passes null.
				var view = FlowDocument.Views.Contains(Name) ? Name : null;
				FlowDocument.Clipboard.Paste(view);
				DiagramDocument.RefreshDiagram();
			}
			catch (Exception e)
			{
				InfoBox.ShowError(e);
			}
			finally
			{
				DiagramDocument.Pasting = false;
			}
		}

		/// <summary>
		/// Runs a left-to-right layered digraph layout over the whole document, zooms to fit, then
		/// reports every task's new bounds so the moved positions reach the document through
		/// RaiseBoundsChanged.
		/// </summary>
		public override void AutoLayout()
		{
			var autoLayout = new GoLayoutLayeredDigraph()
			{
				DirectionOption = GoLayoutDirection.Right,
				SetsPortSpots = true,
				ColumnSpacing = 0.3f,
				LayerSpacing = 150,
				PackOption = GoLayoutLayeredDigraphPack.Straighten | GoLayoutLayeredDigraphPack.Median,
				InitializeOption = GoLayoutLayeredDigraphInitIndices.DepthFirstOut
			};

			autoLayout.Document = Document;
			autoLayout.PerformLayout();

			ZoomToFit();

			RaiseBoundsChangedForAllNodes();
		}

		/// <summary>
		/// Looks the map up by object path and does nothing when it is absent. Otherwise it
		/// replaces the selection with the map link and its two end nodes, scrolling only the
		/// source tree to its node.
		/// </summary>
		public void FindMapSource(string objectPath)
		{
			var map = DiagramDocument.FlowDocument.Maps[objectPath];

			if (map == null)
			{
				return;
			}

			Selection.Clear();
            FocusMap(map, focusSource: true, focusDest: false);
		}

		/// <summary>
		/// Selects every map starting at objectPath and scrolls each destination tree; the
		/// selection is cleared even when no map matches.
		/// </summary>
		public void FindMapDestinations(string objectPath)
		{
			var maps = DiagramDocument.FlowDocument.Maps.Where(map => map.Start == objectPath).ToList();

			Selection.Clear();
			foreach (var map in maps)
			{
				FocusMap(map, focusSource: false, focusDest: true);
			}
		}

		/// <summary>
		/// Replaces the selection with all given maps and scrolls both ends of each into view.
		/// </summary>
		public void HighLightMaps(FlowDocumentItemMap[] maps)
		{
			Selection.Clear();
			foreach (var map in maps)
			{
				FocusMap(map, focusSource: true, focusDest: true);
			}
		}

		/// <summary>
		/// Edits a copy, either a new DynamicMapProperties or an XML-serialization clone of the
		/// existing one. The copy is assigned back only when the dialog returns OK, so cancelling
		/// leaves the map untouched.
		/// </summary>
		internal void EditMapDynamicProperties(FlowDocumentItemMap map)
		{
			DynamicMapProperties dynamicMapProps = null;

			if (!map.HasDynamicMap)
			{
				dynamicMapProps = new DynamicMapProperties();
			}
			else
			{
				dynamicMapProps = map.DynamicMapProperties.CloneWithXmlSerialization();
			}


			if (new FormDynamicMapProperties
			{
				DynamicMapProperties = dynamicMapProps
			}.ShowDialog() == DialogResult.OK)
			{
				map.DynamicMapProperties = dynamicMapProps;
			}
		}

        internal void FindMapSourceAndDestination(FlowDocumentItemMap map)
        {
            FocusMap(map, focusSource: true, focusDest: true);
        }

        /// <summary>
        /// Adds the map's link and both end nodes to the selection without clearing it; callers
        /// clear first when they want a fresh selection. End nodes that are not GoTreeNode come out
        /// null, and their focus step is skipped through the null-conditional call.
        /// </summary>
        private void FocusMap(FlowDocumentItemMap map, bool focusSource, bool focusDest)
        {
            var link = DiagramDocument.FindMapLink(map);
            var startNode = link.FromNode.GoObject as GoTreeNode;
            var destNode = link.ToNode.GoObject as GoTreeNode;

            Selection.Add(link);
            Selection.Add(startNode);
            Selection.Add(destNode);

			if(focusSource)
				startNode?.Tree.FocusNode(startNode);

			if(focusDest)
				destNode?.Tree.FocusNode(destNode);
		}

		/// <summary>
		/// Selects a tree node and asks its tree to bring it into focus.
		/// </summary>
		private void FocusNode(GoTreeNode node)
		{
			Selection.Add(node);
			node?.Tree.FocusNode(node);
		}

		/// <summary>
		/// Sends the bounds of every task in the diagram document through one RaiseBoundsChanged
		/// call.
		/// </summary>
		protected void RaiseBoundsChangedForAllNodes()
		{
			DiagramDocument.RaiseBoundsChanged(DiagramDocument.Tasks.ToList());
		}

		internal bool CanInsertAction(FlowDocumentItemAction action, string objectPath, DropAction dropAction = DropAction.InsertAfter)
		{
			return false;
		}

		/// <summary>
		/// Inserts the item of the given flow node into the document at objectPath, with dropAction
		/// deciding the position relative to that path.
		/// </summary>
		internal void RaiseFlowActionDropped(IFlowNode selectingFlowNode, string objectPath, DropAction dropAction)
		{
			FlowDocument.InsertAction(selectingFlowNode.Item, objectPath, dropAction);
		}

		/// <summary>
		/// Sizes every task to fit its contents while IsObserving is off and flow document updates
		/// are suspended. Updates are resumed before the single RaiseBoundsChanged for all nodes,
		/// and observing is switched back on last.
		/// </summary>
		public void AutoFitAll()
		{
			DiagramDocument.IsObserving = false;
			DiagramDocument.SuspendFlowDocumentUpdates = true;
			foreach (var task in DiagramDocument.Tasks)
			{
				((GoContainer)task).SizeToFit();
			}
			DiagramDocument.SuspendFlowDocumentUpdates = false;
			RaiseBoundsChangedForAllNodes();
			DiagramDocument.IsObserving = true;
		}

		/// <summary>
		/// Finds a tree row by full object path. The flow node comes from objectPath.GetNode(), and
		/// the row is then looked up inside it. Blank paths and paths that match nothing return
		/// without touching the selection.
		/// </summary>
		public void FindNode(string objectPath)
		{
			if (string.IsNullOrWhiteSpace(objectPath))
			{
				return;
			}

			var node = DiagramDocument.FindFlowNode(objectPath.GetNode())?.GetTreeNode(objectPath, false);

			if (node == null)
			{
				return;
			}

			Selection.Clear();
			FocusNode(node);
			Selection.Add(node);
		}

		/// <summary>
		/// Message visibility is applied by redrawing the whole diagram.
		/// </summary>
		private void ToggleMessages()
		{
			DiagramDocument.RefreshDiagram();
		}

		private void FlowDiagramViewBase_LinkCreated(object sender, GoSelectionEventArgs e)
		{
			OnFlowLinkCreated(e.GoObject as IGoLink);
		}

		/// <summary>
		/// Converts a link the user drew into a document object and removes the drawn link. Tree
		/// row to tree row becomes a continuous FlowDocumentItemMap; a link with only one end on a
		/// tree row is discarded; node to node becomes a FlowDocumentItemLink. _Suspend is set for
		/// the whole conversion, so LinkCreated events raised by the removals and additions don't
		/// recurse. A TransferException from AddMap or AddLink is shown to the user.
		/// </summary>
		protected virtual void OnFlowLinkCreated(IGoLink goLink)
		{
			if (_Suspend)
				return;

			// Both ends are resolved to their top-level flow nodes before any case is chosen; the
			// node-to-node branch uses their item names.
			var fromObj = (IFlowNode)goLink.FromNode.GoObject.TopLevelObject;
			var toObj = (IFlowNode)goLink.ToNode.GoObject.TopLevelObject;

			try
			{
				_Suspend = true;

				if (goLink.FromNode is GoTreeNode node)
				{
					if (goLink.ToNode is GoTreeNode tionode)
					{
						DiagramDocument.Remove(goLink);

						var type = MapType.Continuous;

						var fromTree = node.FlowTree;
						var toTree = tionode.FlowTree;

						FlowDocumentItemMap map = new FlowDocumentItemMap(fromTree.GetObjectPath(node),
							toTree.GetObjectPath(tionode), MapType.Continuous)
						{
							MapLinkType = type
						};

						// Shift alone selects fuzzy field matching for the auto mapper; Shift
						// combined with another modifier fails this equality check and gives
						// exact-name matching.
						AutoMapperMatchType matchType = FirstInput.Modifiers == Keys.Shift ? AutoMapperMatchType.FuzzyMatch : AutoMapperMatchType.ExactName;
						DiagramDocument.FlowDocument.AddMap(map, matchType);
					}
					else
					{
						DiagramDocument.Remove(goLink);
					}
				}
				else if (goLink.FromNode is GoTreeNode || goLink.ToNode is GoTreeNode)
				{
					DiagramDocument.Remove(goLink);
				}
				else
				{
					FlowDocumentItemLink flowLink = new FlowDocumentItemLink(fromObj.Item.Name, toObj.Item.Name, goLink.GetLinkType());

					//handle alt key early because mouse down doesn't get called in this situation.
					if (FirstInput.Modifiers == Keys.Alt)
					{
						// Alt alone turns the new link into an error link.
						flowLink.LinkType = FlowDocumentLinkType.Error;
					}

					DiagramDocument.FlowDocument.AddLink(flowLink);
					DiagramDocument.Remove(goLink);
				}
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(ex);
			}
			finally
			{
				_Suspend = false;
			}
		}

		private bool IsTreeNode(GoObject goObject)
		{
			return goObject is IGoTreeNode;
		}

		/// <summary>
		/// Arrow keys on a selected tree row are consumed and never reach the base view: Right
		/// expands, Left collapses, and Up or Down move the selection to the neighbouring row,
		/// scrolling the tree when that row is hidden. When the primary selection is not a tree
		/// row, the keys fall through to the base handling. F2 and F1 are checked after the base
		/// handler and act on the primary flow node.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs evt)
		{
			// Masking with KeyCode strips modifiers, so Shift+Down reaches the switch below as
			// plain Down.
			var key = evt.KeyData & Keys.KeyCode;
			if (IsHandlingKeyDown(key))
			{
				evt.Handled = true;
				evt.SuppressKeyPress = true;

				if (Selection != null && IsTreeNode(Selection.Primary))
				{
					var node = (IGoTreeNode)Selection.Primary;
					var tree = node.Tree;

					switch (key)
					{
						case Keys.Right:
							{
								var collapsible = node as IGoCollapsible;
								collapsible?.Expand();
								return;
							}
						case Keys.Down:
							{
								var nextNode = tree.GetNextNode(node, true);
								// At the first or last row there is no neighbour, and the key is
								// consumed with no change.
								if (nextNode == null)
									return;
								if (!GoTree.IsNodeVisible(nextNode))
								{
									tree.ScrollDown();
								}

								Selection.Clear();
								Selection.Add((GoObject)nextNode);
								return;
							}
						case Keys.Left:
							{
								var collapsible = node as IGoCollapsible;
								collapsible?.Collapse();
								return;
							}
						case Keys.Up:
							{
								var prevNode = tree.GetPreviousNode(node, true);
								if (prevNode == null)
									return;
								if (!GoTree.IsNodeVisible(prevNode))
								{
									tree.ScrollUp();
								}

								Selection.Clear();
								Selection.Add((GoObject)prevNode);
								return;
							}
					}
				}
			}

			base.OnKeyDown(evt);

			if (evt.KeyValue == (int)Keys.F2)
			{
				(Selection?.Primary as IFlowNode)?.Rename(this);
			}

			if (evt.KeyValue == (int)Keys.F1)
			{
				((Selection?.Primary as BaseFlowNode)?.TaskTemplate as ISupportsHelp)?.ShowHelp();
			}
		}

		/// <summary>
		/// Reports the four arrow keys, with or without Shift, as handled by OnKeyDown.
		/// </summary>
		private bool IsHandlingKeyDown(Keys keys)
		{
			switch (keys)
			{
				case Keys.Right:
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
					return true;
				default:
					if (keys == (Keys.Shift | Keys.Left) || keys == (Keys.Shift | Keys.Up) ||
					    keys == (Keys.Shift | Keys.Right) || keys == (Keys.Shift | Keys.Down))
					{
						return true;
					}

					break;
			}

			return false;
		}

		/// <summary>
		/// Every view of this type uses SmartScrollingTool as its default tool.
		/// </summary>
		public override IGoTool CreateDefaultTool()
		{
			return new SmartScrollingTool(this);
		}

		/// <summary>
		/// Builds a new popup from the subclass's context commands on every background right-click
		/// and shows it on ContextControl, which subclasses may replace.
		/// </summary>
		protected override void OnBackgroundContextClicked(GoInputEventArgs evt)
		{
			base.OnBackgroundContextClicked(evt);

            var commands = GetContextSpecificCommands();
            BuildPopupMenu(commands);
            PopupMenu.Show(ContextControl);
        }

		/// <summary>
		/// Hook for subclasses; the base view contributes no extra commands.
		/// </summary>
		protected virtual List<ICommand> GetContextSpecificCommands()
		{
			return new List<ICommand>();
		}

		private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
		{
			var toolbarBuilder = new DiagramToolbarBuilder();

			PopupMenu = toolbarBuilder.BuildPopupMenu(contextSpecificCommands);
		}

		/// <summary>
		/// Acts only when the event's Key is exactly Shift, the click is a double click, and the
		/// clicked object belongs to an IFlowNode; any exception is shown through HandleError.
		/// </summary>
		private void FlowDiagramViewBase_ObjectDoubleClicked(object sender, GoObjectEventArgs e)
		{
            try
            {
				if (e.Key != Keys.Shift)
				{
					return;
				}
				
                if(e.DoubleClick)
                {
                    if (e.GoObject?.TopLevelObject is IFlowNode)
                    {
                        HandleGoObjectDoubleClick(e.GoObject);
                    }
                }
            }
            catch (Exception ex)
            {
				HandleError(ex);
			}
		}

        /// <summary>
        /// Runs the action properties command when the user is allowed to; otherwise shows the
        /// not-authorized message. The base version doesn't use goObject.
        /// </summary>
        protected virtual void HandleGoObjectDoubleClick(GoObject goObject)
        {
            var cmd = new FlowCommandActionProperties();

            if(cmd.IsAllowed)
            {
				cmd.Run();
                return;
            }

			InfoBox.ShowError(Messages.YouAreNotAuthorizedToPerformThisOperation.Text);
		}

        /// <summary>
        /// Opens the editor for the top-level flow node of goObject. Before any editor opens, empty
        /// aggregate functions are defaulted. Shared items go to the shared-action editor and all
        /// others to the action editor. Only TransferException and DbProviderException are caught
        /// here; other exceptions propagate to the caller.
        /// </summary>
        public void ShowEditor(GoObject goObject, bool useFixedTemplate = false)
		{
			try
			{
				_CurrentlyEditingObject = ((IFlowNode)goObject.TopLevelObject).Item;

                ApplyDefaultValueForAggregateTransformation(_CurrentlyEditingObject);

				if (_CurrentlyEditingObject.IsSharedItem)
				{
					ShowSharedEditor(_CurrentlyEditingObject);
				}
				else
				{
					ShowEditor(_CurrentlyEditingObject, useFixedTemplate);
				}
			}
			catch(TransferException ex)
			{
				HandleError(ex);
			}
            catch (DbProviderException ex)
            {
				HandleError(ex);
			}
		}

		/// <summary>
		/// Opens a modeless editor owned by this view and freezes the view until the form closes.
		/// With useFixedTemplate, FixedTemplate is taken from a clone of the item, so later edits
		/// to the item don't change it. Data model documents pass a CloneObject copy of their
		/// relationships.
		/// </summary>
		public virtual void ShowEditor(FlowDocumentItemAction flowDocumentItem, bool useFixedTemplate = false)
		{
			_EditorForm = new ActionEditorForm(this);
			_EditorForm.ControlAdded += _EditorForm_ControlAdded;
			_EditorForm.FormClosed += _EditorForm_FormClosed;
			_EditorForm.Icon = IconManager.MakeIcon(flowDocumentItem.ActionTemplate.Image, 16, true);

			if (useFixedTemplate)
				_EditorForm.FixedTemplate = flowDocumentItem.Clone().ActionTemplate;
			_EditorForm.TaskItem = flowDocumentItem;

			var dataModel = FlowDocument as DataModelDocumentBase;
			if (dataModel != null)
			{
				_EditorForm.Relationships = dataModel.Relationships.CloneObject();
            }

			_EditorForm.OKClicked += _EditorForm_OKClicked;
			_EditorForm.ItemChangedSaveOkClicked += _EditorForm_ItemChangedSaveOkClicked;
			_EditorForm.CancelClicked += _EditorForm_CancelClicked;
			_EditorForm.ShowInTaskbar = false;
			IsFrozen = true;

			// Keeps the editor's top-left corner at least 100 px inside the bounds of the screen
			// showing this control. For example, with a 1920-wide screen and Left 1900, 1900 + 100
			// > 1920 moves Left to 1820. Negative coordinates are clamped to 0.
			var workingArea = Screen.GetBounds(this);

			if (_EditorForm.Left + 100 > workingArea.Width)
				_EditorForm.Left = workingArea.Width - 100;
			if (_EditorForm.Top + 100 > workingArea.Height)
				_EditorForm.Top = workingArea.Height - 100;
			if (_EditorForm.Top < 0)
				_EditorForm.Top = 0;
			if (_EditorForm.Left < 0)
				_EditorForm.Left = 0;

            _EditorForm.Show(this);
		}


        /// <summary>
        /// Opens the shared-action editor on the current document and action; the view stays frozen
        /// until that form's FormClosed handler runs.
        /// </summary>
        public virtual void ShowSharedEditor(FlowDocumentItemAction itemAction)
		{
			_SharedEditorForm = new FormSharedAction();
			_SharedEditorForm.OKClicked += _SharedEditorForm_OKClicked;
			_SharedEditorForm.CancelClicked += _SharedEditorForm_CancelClicked;
			_SharedEditorForm.FormClosed += _SharedEditorForm_FormClosed;
			_SharedEditorForm.Document = FlowDocument;
			_SharedEditorForm.Action = itemAction;

			_SharedEditorForm.ShowInTaskbar = false;
			IsFrozen = true;

			_SharedEditorForm.Show(this);
		}

		private void _SharedEditorForm_CancelClicked(object sender, EventArgs e)
		{
			CloseSahredEditor();
		}

		/// <summary>
		/// Points the action at the file chosen in the editor and tells the document about the
		/// change through the file's UNC path. The finally block closes the editor even when the
		/// change throws.
		/// </summary>
		private void _SharedEditorForm_OKClicked(object sender, EventArgs e)
		{
			try
			{
				FlowDocumentItemAction action = _SharedEditorForm.Action;
				action.SharedItemPath = new SharedResourceFilePath(_SharedEditorForm.FilePath);
				FlowDocument.ChangeSharedActionFilePath(action.Name, action.DocumentItemData,
					_SharedEditorForm.FilePath.UncPath);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(this, ex);
			}
			finally
			{
				CloseSahredEditor();
			}
		}

		private void HandleError(Exception ex)
		{
			InfoBox.ShowError(ex);
		}

		private void _EditorForm_ControlAdded(object sender, EventArgs e)
		{
			SizePopup();
		}

		/// <summary>
		/// Applies the saved location, size and window state to the editor when its controls are
		/// added. A missing state string gives Normal; otherwise the stored enum name is parsed
		/// back.
		/// </summary>
		private void SizePopup()
		{
			// restoring saved location and size on editor form
			var location = GetDefaultLocation();
			var size = GetDefaultSize(_EditorForm.TaskItem);
			var stateString = Retrieve(_EditorState);
			FormWindowState state = string.IsNullOrEmpty(stateString) ? FormWindowState.Normal : (FormWindowState)Enum.Parse(typeof(FormWindowState), stateString);

			// setting default size and position which shows the whole editor deglt with how big the editors can get
			if (size == Size.Empty) 
			{
				size = _EditorForm.ContainerSize;
				size.Height += 40;
				size.Width += 15;
			}

			// Clamps negative coordinates to 0 and enforces a 300×300 minimum. For example, a
			// 250×200 container becomes 265×240 and then 300×300.
			location.X = Math.Max(location.X, 0);
			location.Y = Math.Max(location.Y, 0);

			size.Width = Math.Max(size.Width, 300);
			size.Height = Math.Max(size.Height, 300);

			_EditorForm.StartPosition = FormStartPosition.Manual;
			_EditorForm.Location = location;
			_EditorForm.Size = size;
			_EditorForm.WindowState = state;
		}

		/// <summary>
		/// Gives focus back to the IDE main form, then closes and disposes the editor. Closing
		/// raises FormClosed, which saves the editor's dimensions and clears _EditorForm.
		/// </summary>
		protected virtual void CloseEditor()
		{
			IdeManager.Instance?.Form?.Focus();
			DisposeForm(_EditorForm);
		}

		/// <summary>
		/// Hook that runs in the editor's FormClosed handler before its dimensions are saved; the
		/// base version does nothing.
		/// </summary>
		protected virtual void CleanUpEditorHeldObjects()
		{
		}

		/// <summary>
		/// A null or already disposed form is skipped, so closing the same editor twice does
		/// nothing the second time.
		/// </summary>
		private static void DisposeForm(Form form)
		{
			if (form != null && !form.IsDisposed)
			{
				form.Close();
				form.Dispose();
			}
		}

		private void CloseSahredEditor()
		{
			DisposeForm(_SharedEditorForm);
		}

		protected virtual void _EditorForm_CancelClicked(object sender, EventArgs e)
		{
			CloseEditor();
		}

		/// <summary>
		/// Applies the edited item and then closes the editor in finally; a TransferException is
		/// shown, but the editor still closes.
		/// </summary>
		private void _EditorForm_OKClicked(object sender, EventArgs e)
		{
            try
            {
                ReplaceItem();
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(this, ex);
            }
            finally
            {
				CloseEditor();
			}
        }

        /// <summary>
        /// Applies the edited item while leaving the editor open.
        /// </summary>
        private void _EditorForm_ItemChangedSaveOkClicked(object sender, EventArgs e)
        {
            var changedFlowNode = DiagramDocument.FindFlowNode(_EditorForm.TaskItem);

            ReplaceItem();
        }

        private void ReplaceItem()
		{
			ReplaceItem(_EditorForm.TaskItem);
		}

		/// <summary>
		/// The base version only raises ActionChanged on the diagram document; subclasses can
		/// override the replacement.
		/// </summary>
		public virtual void ReplaceItem(FlowDocumentItemAction action)
		{
			DiagramDocument.RaiseActionChanged(action);
        }

        /// <summary>
        /// After normal painting, a frozen view is covered with translucent black, with the
        /// rectangle inflated by 25 px above and below. Any exception thrown while painting is
        /// swallowed, as the existing note says.
        /// </summary>
        protected override void OnPaint(PaintEventArgs evt)
		{
			try
			{
				base.OnPaint(evt);
				if (IsFrozen)
				{
					Rectangle bounds = Bounds;
					bounds.Inflate(0, 25);

					using (Brush brush = new SolidBrush(backGroundColor))
					{
						evt.Graphics.FillRectangle(brush, bounds);
					}
				}
			}
			catch
			{
				//resizing of transform edit frame crashes
			}
		}

		protected override void PaintBackgroundDecoration(Graphics g, RectangleF clipRect)
		{
			base.PaintBackgroundDecoration(g, clipRect);
		}

		/// <summary>
		/// Draws the text at the top-left corner of the document extent with the shared watermark
		/// font and brush.
		/// </summary>
		private void Drawwatermark(Graphics g, string mark)
		{
			var size = DocExtent;

			var point = size.Location;

			Brush brush = _WatermarkBrush;

			g.DrawString(mark, _WatermarkFont, brush, point);
		}

		/// <summary>
		/// Order matters here: SaveEditorLocationDimensions reads _EditorForm, so the field is
		/// cleared only after saving. Unfreezing then re-enables the view.
		/// </summary>
		private void _EditorForm_FormClosed(object sender, FormClosedEventArgs e)
		{
            CleanUpEditorHeldObjects();
			SaveEditorLocationDimensions();
			IsFrozen = false;
			_EditorForm = null;
		}

        /// <summary>
        /// The shared editor saves no dimensions; closing only unfreezes the view and clears the
        /// field.
        /// </summary>
        private void _SharedEditorForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			IsFrozen = false;
			_SharedEditorForm = null;
		}

		protected string GetNextTaskName(IFlowActionTemplate taskTemplate)
		{
			return FlowDocument.GetNextTaskName(taskTemplate);
		}

		public override string[] GetUndoCommands()
		{
			return FlowDocument.UndoManager.UndoItems;
		}

		public override string[] GetRedoCommands()
		{
			return FlowDocument.UndoManager.RedoItems;
		}

		/// <summary>
		/// Undoes or redoes commandCount steps through the UndoManager, then redraws the whole
		/// diagram.
		/// </summary>
		public override void Undo(int commandCount)
		{
			FlowDocument.UndoManager.Undo(commandCount);
			DiagramDocument.RefreshDiagram();
		}

		public override void Redo(int commandCount)
		{
			FlowDocument.UndoManager.Redo(commandCount);
			DiagramDocument.RefreshDiagram();
		}

		/// <summary>
		/// Names a new action with the document's next free task name for the template;
		/// CreateAction uses this when no name is given.
		/// </summary>
		protected virtual FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
		{
			string name = GetNextTaskName(actionTemplate);  	
			return new FlowDocumentItemAction(actionTemplate, name);
		}

		/// <summary>
		/// Setting the current value does nothing; a change stores the new default on the diagram
		/// document and redraws.
		/// </summary>
		public bool ShowActionMessages
		{
			get { return DiagramDocument.ShowMessagesDefault; }
			set
			{
				if (DiagramDocument.ShowMessagesDefault == value) return;
				DiagramDocument.ShowMessagesDefault = value;
				ToggleMessages();
			}
		}

		/// <summary>
		/// The setter returns early when the document default already equals the value. Otherwise
		/// it updates the local field and the document default, then redraws.
		/// </summary>
		public virtual bool UseOrthogonalLinks
        {
            get { return _UseOrthogonalLlinks; }
            set
            {
				if (DiagramDocument.OrthogonallinksDefault == value)
                    return;

				_UseOrthogonalLlinks = value;
                DiagramDocument.OrthogonallinksDefault = value;
				DiagramDocument.RefreshDiagram();
            }
        }

        /// <summary>
        /// Hides or shows an open action editor without closing it; the shared editor is not
        /// affected.
        /// </summary>
        public override bool ShowEditors
        {
            get
            {
                return base.ShowEditors;
            }
            set
            {
                base.ShowEditors = value;
                if (!value && _EditorForm != null)
                {
                    _EditorForm.Visible = false;
                }
                else if (value && _EditorForm != null)
                {
                    _EditorForm.Visible = true;
                }
            }
        }

		/// <summary>
		/// Freezing also disables the control, so the view takes no input while an editor is open,
		/// and OnPaint dims it.
		/// </summary>
		public override bool IsFrozen
		{
			get
			{
				return base.IsFrozen;
			}
			set
			{
				base.IsFrozen = value;
				Enabled = !value;
			}
		}

		/// <summary>
		/// Parses itemName as a LineagePath, centers and selects the flow node named by its
		/// ActionName, and in hierarchical mode also focuses and selects the element's tree row.
		/// Returns false for null or empty names and for unknown actions. Returns true once the
		/// node is found, even when no matching row exists.
		/// </summary>
		public bool GoToItem(string itemName)
		{
			if (string.IsNullOrEmpty(itemName))
			{
				return false;
			}

			var itemPath = new LineagePath(itemName, false, true);
            var flowNode = DiagramDocument.FindFlowNode(itemPath.ActionName);
            if (flowNode == null)
            {
                return false;
            }

			DiagramDocument.CenterDiagram((GoNode)flowNode);

			Selection.Clear();
			Selection.Add((GoNode)flowNode);


			if (itemPath.Mode == LineagePath.ObjectPathMode.Hierarchical)
			{
				var objectPath = new LineagePath(null, itemPath.ActionName, itemPath.ElementName, true);
				var flowNodeTreeNode = flowNode.GetTreeNode(objectPath.ToString(), false);

				if (flowNodeTreeNode != null)
				{
					flowNodeTreeNode.Tree.FocusNode(flowNodeTreeNode);
					Selection.Add(flowNodeTreeNode);
				}
			}

			return true;
		}

		/// <summary>
		/// Replaces the selection with the flow nodes named by itemNames; names that match no
		/// action are skipped.
		/// </summary>
		public void SelectMultipleNodes(List<string> itemNames)
		{
			Selection.Clear();

			var flowNodes = itemNames.Select(itemName => new LineagePath(itemName, false, true))
			                      .Select(path => DiagramDocument.FindFlowNode(path.ActionName))
			                      .Where(node => node != null);
			foreach (var flowNode in flowNodes)
			{
				Selection.Add((GoNode)flowNode);
			}
		}

		/// <summary>
		/// Missing keys leave that coordinate at 0. Stored strings are converted to int, so a
		/// non-numeric value throws a FormatException.
		/// </summary>
		private Point GetDefaultLocation()
		{
			var point = Point.Empty;

			if (JaldaLinContext.UserContext.IndexOfDefault(_EditorLocationX) >= 0)
			{
				NextTimeDefault defaultValue = JaldaLinContext.UserContext[_EditorLocationX];
				point.X = (int)Convert.ChangeType(defaultValue.Value, (typeof(int)));
			}

			if (JaldaLinContext.UserContext.IndexOfDefault(_EditorLocationY) >= 0)
			{
				NextTimeDefault defaultValue = JaldaLinContext.UserContext[_EditorLocationY];
				point.Y = (int)Convert.ChangeType(defaultValue.Value, typeof(int));
			}

			return point;
		}

		/// <summary>
		/// Keys are the size prefix plus the template name, for example "EditorSizeWidth" +
		/// "ExcelSource". A null action or template leaves only the bare prefix, because string
		/// concatenation treats null as empty. A missing key leaves that dimension at 0.
		/// </summary>
		private Size GetDefaultSize(FlowDocumentItemAction flowDocumentItemAction)
		{
			var size = Size.Empty;

			if (JaldaLinContext.UserContext.IndexOfDefault(_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name) >= 0)
			{
				NextTimeDefault defaultValue = JaldaLinContext.UserContext[_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name];
				size.Width = Convert.ToInt32(Convert.ChangeType(defaultValue.Value, (typeof(int))));
			}

			if (JaldaLinContext.UserContext.IndexOfDefault(_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name) >= 0)
			{
				NextTimeDefault defaultValue = JaldaLinContext.UserContext[_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name];
				size.Height = Convert.ToInt32(Convert.ChangeType(defaultValue.Value, (typeof(int))));
			}

			return size;
		}

		/// <summary>
		/// Stores the X and Y coordinates under the shared location keys, so every editor reopens
		/// at the last position used.
		/// </summary>
		private void SaveLocation(Point point)
		{
			Deposit(_EditorLocationX, point.X);
			Deposit(_EditorLocationY, point.Y);
		}

		/// <summary>
		/// Stores the size under the template-specific keys that GetDefaultSize reads.
		/// </summary>
		private void SaveSize(Size size, FlowDocumentItemAction flowDocumentItemAction)
		{
			var height = size.Height;
			var width = size.Width;

			Deposit(_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name, width);
			Deposit(_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name, height);
		}

		/// <summary>
		/// Null values are skipped; everything else is stored as its string form.
		/// </summary>
		private void Deposit(string token, object value)
		{
			if (value != null)
				JaldaLinContext.UserContext.DepositDefault(token, value.ToString());
		}

		/// <summary>
		/// Returns null when the key is absent, which SizePopup reads as a Normal window state.
		/// </summary>
		private string Retrieve(string token)
		{
			if (JaldaLinContext.UserContext.IndexOfDefault(token) >= 0)
			{
				NextTimeDefault defaultValue = JaldaLinContext.UserContext[token];
				return defaultValue.Value;
			}
			return null;
		}

		/// <summary>
		/// For a maximized editor the RestoreBounds location and size are stored, so the stored
		/// values are the normal-window ones rather than the maximized ones. The state is stored
		/// separately and restored by SizePopup.
		/// </summary>
		private void SaveEditorLocationDimensions()
		{
			if (_EditorForm == null)
				return;

			Deposit(_EditorState, _EditorForm.WindowState.ToString());
			SaveLocation(_EditorForm.WindowState == FormWindowState.Maximized ? _EditorForm.RestoreBounds.Location : _EditorForm.Location);
			SaveSize(_EditorForm.WindowState == FormWindowState.Maximized ? _EditorForm.RestoreBounds.Size : _EditorForm.Size, _EditorForm.TaskItem);
		}

		/// <summary>
		/// After the base drop, saves editor dimensions when the primary selection is a
		/// TaskActionEditorNode.
		/// </summary>
		protected override void DoInternalDrop(DragEventArgs evt)
		{
			base.DoInternalDrop(evt);

			if (Selection?.Primary is TaskActionEditorNode)
			{
				SaveEditorLocationDimensions();
			}
		}

		/// <summary>
		/// Expands every collapsible object in the document while IsObserving is off. Each object's
		/// own updates are suspended around its Expand call. The bounds change is raised once for
		/// all expanded nodes only when raiseChange is true. Each collapsible object must also be
		/// an IFlowNode, because it is cast for the list. The previous observing state is restored
		/// in finally.
		/// </summary>
		public override void ExpandAll(bool raiseChange = true)
		{
			var wasObserving = DiagramDocument.IsObserving;

			try
			{
				DiagramDocument.IsObserving = false;

				var expandedNodes = new List<IFlowNode>();

				foreach (GoObject current in Document)
				{
					if (current is IGoCollapsible node)
					{
						current.SuspendsUpdates = true;

						node.Expand();
						expandedNodes.Add((IFlowNode)current);

						current.SuspendsUpdates = false;
					}
				}

				if (raiseChange)
				{
					DiagramDocument.RaiseBoundsChanged(expandedNodes);
				}
			}
			finally
			{
				DiagramDocument.IsObserving = wasObserving;
			}
		}

		/// <summary>
		/// Same pattern as ExpandAll, but the bounds change for the collapsed nodes is always
		/// raised.
		/// </summary>
		public override void CollapseAll()
		{
			var wasObserving = DiagramDocument.IsObserving;

			try
			{
				DiagramDocument.IsObserving = false;

				var collapsedNodes = new List<IFlowNode>();

				foreach (GoObject current in Document)
				{
					if (current is IGoCollapsible node)
					{
						current.SuspendsUpdates = true;

						node.Collapse();
						collapsedNodes.Add((IFlowNode)current);

						current.SuspendsUpdates = false;
					}
				}

				DiagramDocument.RaiseBoundsChanged(collapsedNodes);
			}
			finally
			{
				DiagramDocument.IsObserving = wasObserving;
			}
		}

		/// <summary>
		/// For Aggregate actions, every layout field whose function is None becomes GroupBy before
		/// the editor opens. For example, fields [Sum, None, Count] become [Sum, GroupBy, Count].
		/// Other action types and empty or missing field lists are left unchanged.
		/// </summary>
		private void ApplyDefaultValueForAggregateTransformation(FlowDocumentItemAction flowDocumentItemAction)
		{
            LayoutFieldList fieldList = null;

            if (flowDocumentItemAction.ActionTemplateName.Equals(DataflowTransformationType.Aggregate))
            {
                fieldList = (flowDocumentItemAction.ItemData as DataflowItemDataAggregate)?.Layout?.Fields;
            }

            if (fieldList != null && fieldList.Count > 0)
            {
                foreach (AggregateMapperField aggregateMapperField in fieldList)
                {
                    if (aggregateMapperField.AggregateFunction == AggregateMapFunctionType.None)
                    {
                        aggregateMapperField.AggregateFunction = AggregateMapFunctionType.GroupBy;
                    }
                }
            }
        }

        /// <summary>
        /// Clears any drag highlight first, then dispatches on the first matching data format. The
        /// order is toolbox item, table list, database info, file drop, project node, then REST
        /// operation. Both catch blocks show the error, so a failed drop never escapes the handler.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            try
            {
                UnhighlightNodes();

                if (e.Effect != DragDropEffects.Copy)   //doubleClick on shiftClick will scroll the go view and will be  handled by OnMouseEvent
                    base.OnDragDrop(e);

                if (e.Data.GetDataPresent(typeof(ToolboxType)))
                {
                    ProcessToolboxDragDrop(e);
                }
                else if (e.Data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
                {
                    ProcessTableInfoDragDrop(e);
                }
                else if (e.Data.GetDataPresent("Selmerel.Core.DatabaseInfo", false))
                {
                    ProcessDbInfoDragDrop(e);
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    ProcessFileDragDrop(e);
                }
                else if (e.Data.GetDataPresent(ProjectNodePacket.DragName))
                {
                    ProcessProjectDragAndDrop(e);
                }
                else if (e.Data.GetDataPresent(typeof(ApiBrowserTreeRestOperationDragData)))
                {
                    ProcessWebApiRestOperationDrop(e);
                }
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
        /// <summary>
        /// Refused drops get DragDropEffects.None. Accepted drops get base handling, and only
        /// toolbox items and table lists also get tree-row highlighting.
        /// </summary>
        protected override void OnDragOver(DragEventArgs evt)
        {
            if (DragDropAllowed(evt))
            {
                base.OnDragOver(evt);

                if (evt.Data.GetDataPresent(typeof(ToolboxType)))
                {
                    ProcessToolboxDragOver(evt);
                }
                else if (evt.Data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
                {
                    ProcessTableInfoDragOver(evt);
                }
            }
            else
            {
                evt.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Hit-tests the fudge-adjusted document point. A row collection resolves to its header
        /// row. The row's ports are highlighted when the document allows a join at that row's path.
        /// Leaving all rows unhighlights the last one.
        /// </summary>
        private void ProcessTableInfoDragOver(DragEventArgs evt)
        {
            var point = GetDocumentPointF(evt.X, evt.Y);

            var goObject = PickObject(true, false,
                new PointF(point.X + DragFudgeFactorX, point.Y + DragFudgeFactorY), true);

            var tnc = goObject as FlowTreeNodeCollection;
            var node = tnc != null ? tnc.Header : goObject as GoTreeNode;

            if (node != null)
            {
                if (node != _DraggedOverTreeNode)
                {
                    _DraggedOverTreeNode?.UnhighlightPorts();

                    _DraggedOverTreeNode = node;
                }

                var flowTree = (FlowTree)node.Tree;

                if (FlowDocument.CanJoin(((IFlowNode)flowTree.TopLevelObject).Item, flowTree.GetObjectPath(node)))
                {
                    _DraggedOverTreeNode.HighlightPort(this);
                }
            }
            else
            {
                _DraggedOverTreeNode?.UnhighlightPorts();
            }
        }

        /// <summary>
        /// Only toolbox templates and functions get highlighting. The row under the pointer is
        /// highlighted when FlowDocument.CanInsert accepts the toolbox action at that row's path
        /// with the drop action the row reports for the current position.
        /// </summary>
        private void ProcessToolboxDragOver(DragEventArgs evt)
        {
            var toolboxTypeUf = (ToolboxType)evt.Data.GetData(typeof(ToolboxType));
            FlowToolBoxItemInfo flowToolBoxItemInfo = null;
            if (toolboxTypeUf != null)
            {
                flowToolBoxItemInfo = toolboxTypeUf.DataObject as FlowToolBoxItemInfo;
            }

            if (flowToolBoxItemInfo != null)
            {
                if (flowToolBoxItemInfo is FlowToolBoxItemInfoTemplate ||
                    flowToolBoxItemInfo is FlowToolBoxItemInfoFunction)
                {
                    var point = GetDocumentPointF(evt.X, evt.Y);

                    var goObject = PickObject(true, false,
                        new PointF(point.X + DragFudgeFactorX, point.Y + DragFudgeFactorY),
                        true);

                    var tnc = goObject as FlowTreeNodeCollection;
                    var node = tnc != null ? tnc.Header : goObject as GoTreeNode;

                    if (node != null)
                    {
                        if (node != _DraggedOverTreeNode)
                        {
                            _DraggedOverTreeNode?.UnhighlightPorts();

                            _DraggedOverTreeNode = node;
                        }

                        var flowTree = (FlowTree)node.Tree;

                        if (FlowDocument.CanInsert(flowToolBoxItemInfo.Action, flowTree.GetObjectPath(node),
                            node.GetDropAction(this)))
                        {
                            _DraggedOverTreeNode.HighlightPort(this);
                        }
                    }
                    else
                    {
                        _DraggedOverTreeNode?.UnhighlightPorts();
                    }
                }
            }
        }

        /// <summary>
        /// Table lists are refused when they hold more than one table. Database info is always
        /// accepted. Project nodes and files are accepted according to the document's file rules.
        /// Every other format is allowed.
        /// </summary>
        private bool DragDropAllowed(DragEventArgs evt)
        {
            if (evt.Data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
            {
                var list =
                    (DatabaseTableInfoList)evt.Data.GetData("Selmerel.Core.DatabaseTableInfoList");

                if (IsDraggingNodeComingFromSchemaNode(list))
                    return false;
            }
            else if (evt.Data.GetDataPresent("Selmerel.Core.DatabaseInfo", false))
            {
                return true;
            }
            else if (evt.Data.GetDataPresent(ProjectNodePacket.DragName, false))
            {
                var value = (ProjectNodePacket)evt.Data.GetData(ProjectNodePacket.DragName);
                return DiagramDocument.FlowDocument.AcceptsFileDrop(value.FileType);
            }
            else if (evt.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return IsFileDropAcceptable(evt);
            }

            return true;
        }

        /// <summary>
        /// Shortcuts are resolved first, and one acceptable file is enough; DropFile filters each
        /// file again when dropping.
        /// </summary>
        private bool IsFileDropAcceptable(DragEventArgs evt)
        {
            var files = (string[])evt.Data.GetData(DataFormats.FileDrop);

            return files.Select(ResolveLinkPath).Any(path => DiagramDocument.FlowDocument.AcceptsFileDrop(path));
        }

        /// <summary>
        /// A list with more than one table is refused, for example two tables from one schema; a
        /// single table passes.
        /// </summary>
        private bool IsDraggingNodeComingFromSchemaNode(DatabaseTableInfoList list)
        {
            return list.Count > 1;
        }

		/// <summary>
		/// This is the standard BaseTreeNode drag packet
		/// It is to differentiate the source from it's children
		/// </summary>
		/// <param name="e"></param>
		private void ProcessProjectDragAndDrop(DragEventArgs e)
        {
            // A project tree drop is treated as a file drop of the node's physical path.
            var node = (ProjectNodePacket) e.Data.GetData(ProjectNodePacket.DragName);

            var files = new [] { node.PhysicalPath };
            ProcessFileDragDrop(e, files);
        }

		/// <summary>
		/// Process File
		/// </summary>
		/// <param name="e">Drag data object</param>
		private void ProcessFileDragDrop(DragEventArgs e)
        {
            // Data that is not a string array drops nothing.
            var allFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (allFiles == null)
				return;

            ProcessFileDragDrop(e, allFiles);
        }

        /// <summary>
        /// The modifier keys choose the role of every file: none gives Source, Shift gives
        /// Destination, Alt gives Lookup. Other combinations drop nothing, but the position still
        /// advances. Each file is offset by 20 px in both directions, so three files dropped at
        /// (100,100) land at (100,100), (120,120) and (140,140).
        /// </summary>
        private void ProcessFileDragDrop(DragEventArgs e, string[] files)
        {
            var point = GetAbsolutePoint(e);
            foreach (var file in files)
            {
                if (e.NoKey())
					DropFile(point, file, ActionType.Source);
                else if (e.ShiftKey())
                    DropFile(point, file, ActionType.Destination);
                else if (e.AltKey())
                    DropFile(point, file, ActionType.Lookup);

                point = new PointF(point.X + 20, point.Y + 20);
            }
        }

        /// <summary>
        /// Picks DelimitedSource, FileLookup or DelimitedDest by role and names the action after
        /// the file. A lookup gets the delimited file type and path. Sources and destinations get a
        /// layout built by reading the file, which is assigned to the matching item data type. The
        /// action is then added to the document.
        /// </summary>
        protected virtual FlowDocumentItemAction DropCsv(
            PointF pt,
            string file,
            ActionType fileDropType)
        {
            string templateName;
            
            if (fileDropType == ActionType.Source)
            {
                templateName = "DelimitedSource";
            }
            else if (fileDropType == ActionType.Lookup)
            {
                templateName = "FileLookup";
            }
            else
            {
                templateName = "DelimitedDest";
            }

            var template = FlowTemplateLoader.Instance.Get(templateName);
            var actionName = Common.MakeValidName(FilePath.GetFileNameWithoutExtension(file));
            var flowDocumentItemAction = CreateAction(pt, template, actionName);

            if (fileDropType == ActionType.Lookup)
            {
                var lookup = (DataflowItemDataFileLookupMap)flowDocumentItemAction.ItemData;
                lookup.LookupFileType = LookupFileType.Delimited;
                lookup.FilePath.SetPath(file);
            }
            else
            {
                var readerOptions = new DelimitedReaderOptions();
                readerOptions.FilePathResolved.SetPath(file);
                var layout = (DelimitedLayout) new DelimitedLayoutBuilder(file, readerOptions).Build();

                layout.ReaderOptions.FilePathResolved.SetPath(file);
                if (fileDropType == ActionType.Source)
                {
                    ((DataflowItemDataSourceDelimited)flowDocumentItemAction.ItemData).Layout = layout;
                }
                else
                {
                    ((DataflowItemDataDestinationDelimited)flowDocumentItemAction.ItemData).Layout = layout;
                }
            }

            DiagramDocument.FlowDocument.AddAction(flowDocumentItemAction, true);
            return flowDocumentItemAction;
        }

        /// <summary>
        /// Follows the same role-to-template pattern as DropCsv, using ExcelSource, FileLookup or
        /// ExcelDest. The layout builder gets the given context, which DropFile passes as null. The
        /// file path is set on the item data as well as on the layout's reader options.
        /// </summary>
        protected virtual FlowDocumentItemAction DropExcel(PointF pt, string file, IFlowContext context, ActionType fileDropType)
        {
            string templateName;

            if (fileDropType == ActionType.Source)
            {
                templateName = "ExcelSource";
            }
            else if (fileDropType == ActionType.Lookup)
            {
                templateName = "FileLookup";
            }
            else
            {
                templateName = "ExcelDest";
            }

            var oActionTemplate = FlowTemplateLoader.Instance.Get(templateName);
            var action = CreateAction(pt, oActionTemplate, Common.MakeValidName(FilePath.GetFileNameWithoutExtension(file)));

            if (fileDropType == ActionType.Lookup)
            {
                var lookup = (DataflowItemDataFileLookupMap)action.ItemData;
                lookup.LookupFileType = LookupFileType.Excel;
                lookup.FilePath.SetPath(file);
            }
            else
            {
                var layout = (ExcelLayout) new ExcelLayoutBuilder(file, new ExcelReaderOptions(), context).Build();

                layout.ReaderOptions.FilePathResolved.SetPath(file);
                if (fileDropType == ActionType.Source)
                {
                    ((DataflowItemDataSourceExcel)action.ItemData).Layout = layout;
                    ((DataflowItemDataSourceExcel)action.ItemData).FilePath = file;
                }
                else
                {
                    ((DataflowItemDataDestinationExcel)action.ItemData).Layout = layout;
                    ((DataflowItemDataDestinationExcel)action.ItemData).FilePath = file;
                }
            }

            DiagramDocument.FlowDocument.AddAction(action, true);
            return action;
        }

        /// <summary>
        /// Resolves shortcuts, skips files the document rejects, and dispatches on file type. Types
        /// not listed in the switch are ignored. The role applies only to delimited and Excel
        /// files; other handlers ignore it.
        /// </summary>
        private void DropFile(PointF pt, string file, ActionType fileDropType)
        {
            var path = ResolveLinkPath(file);

            if (! DiagramDocument.FlowDocument.AcceptsFileDrop(path))
				return;

            switch (path.GetFileType())
            {
                case FileTypes.Delimited:
                    DropCsv(pt, path, fileDropType);
                    break;

                case FileTypes.Excel:
                    DropExcel(pt, path, null, fileDropType);
                    break;

                case FileTypes.Df:
                    DropDataflow(pt, path);
                    break;

                case FileTypes.Wf:
                    DropWorkflow(pt, path);
                    break;

                case FileTypes.Transfer:
                    DropTransfer(pt, path);
                    break;

                case FileTypes.Subflow:

                    DropSubflow(pt, path);
                    break;

                case FileTypes.Batch:
                    DropBatch(pt, path);
                    break;

                case FileTypes.ReportMiningModel:
                    DropReportModel(pt, path);
                    break;

				case FileTypes.SharedAction:
					DropFileSharedAction(pt, path);
					break;
			}
        }

        /// <summary>
        /// The file must load as a SharedAction, and invalid item data shows a message and returns
        /// null. The new action is named after the file and copies shared properties from the
        /// file's first action. Its item data is renamed from the original name to the new one, and
        /// its shared path points at the file. The bounds sit at the drop point with the original's
        /// normal-bounds size and expanded state. The action is added to the view named after this
        /// control.
        /// </summary>
        protected virtual FlowDocumentItemAction DropFileSharedAction(PointF pt, string path)
		{
			var activityFlow = (SharedAction)FlowDocument.Load(path);
			var itemData = activityFlow.ItemData;


            if(!ItemDataValid(itemData))
            {

                InfoBox.ShowMessage($"{path} does not contain a valid shared action.");
                return null;
            }

			var originalName = itemData.Name;

			var originalAction = activityFlow.Actions[0];


			var template = FlowTemplateLoader.Instance.Get(itemData.GetTemplateName());
			var action = CreateAction(pt, template, MakeValidNameFromFilePath(path));
			action.SetSharedProperties(originalAction);
			itemData.Rename(originalName, action.Name);

			action.SharedItemPath.SetPath(path);

			action.NodeBounds = new NodeBoundsInfo
			{
				NormalBounds = new NodeBounds(pt.X, pt.Y,
					originalAction.NodeBounds.NormalBounds.Height,
					originalAction.NodeBounds.NormalBounds.Width)
			};
			action.NodeBounds.NormalBounds.IsExpanded = originalAction.NodeBounds.NormalBounds.IsExpanded;

			DiagramDocument.FlowDocument.AddAction(action, Name, true);

			return action;
		}

        /// <summary>
        /// The base check only requires non-null item data; subclasses can tighten it.
        /// </summary>
        protected virtual bool ItemDataValid(IFlowItemData itemData)
        {
            return itemData != null;
        }

		/// <summary>
		/// Adds a Subflow action named after the file, with its subflow path set to the dropped
		/// file.
		/// </summary>
		protected virtual FlowDocumentItemAction DropSubflow(PointF pt, string path)
        {
            var template = FlowTemplateLoader.Instance.Get("Subflow");
            var action = CreateAction(pt, template, MakeValidNameFromFilePath(path));

            ((DataflowItemDataSubflow) action.ItemData).SubflowFilePath.SetPath(path);
            DiagramDocument.FlowDocument.AddAction(action, true);
            return action;
        }

        /// <summary>
        /// Adds a ReportMining action that points at the model file and, when the model loads, uses
        /// the model's sample file as its data file. A load failure is shown, and the action is
        /// still added without a sample path.
        /// </summary>
        protected virtual FlowDocumentItemAction DropReportModel(PointF pt, string path)
        {
            var template = FlowTemplateLoader.Instance.Get("ReportMining");
            var action = CreateAction(pt, template, MakeValidNameFromFilePath(path));

            var rawFileAction = (DataflowItemDataUd) action.ItemData;
            rawFileAction.ReportMiningDefinitionFilePath = new SharedResourceFilePath(path);
            try
            {
                var reportMiningModel = UdDocument.Load(path, JaldaLinContext.ProjectController?.GetArchive() as IProjectContext, false);
                rawFileAction.FilePath = reportMiningModel.SampleFilePath.UncPath;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }

            DiagramDocument.FlowDocument.AddAction(action, true);
            return action;
        }

        /// <summary>
        /// Shared by the batch, transfer, workflow and dataflow drops; it sets both FilePath and
        /// JobFilePath to the dropped file.
        /// </summary>
        private void DropRunJob(PointF pt, string filePath, string templateName)
        {
            var template = FlowTemplateLoader.Instance.Get(templateName);
            var action = CreateAction(pt, template, MakeValidNameFromFilePath(filePath));

            var wfAction = (WorkflowItemDataStartJobBase) action.ItemData;
            wfAction.FilePath = filePath;
            wfAction.JobFilePath.SetPath(filePath);
            DiagramDocument.FlowDocument.AddAction(action, true);
		}

        private static string MakeValidNameFromFilePath(string filePath)
        {
            return Common.MakeValidName(FilePath.GetFileNameWithoutExtension(filePath));
        }

        private void DropBatch(PointF pt, string path)
        {
            DropRunJob(pt, path, "RunBatch");
		}

        private void DropTransfer(PointF pt, string path)
        {
            DropRunJob(pt, path, "RunTransfer");
        }

        /// <summary>
        /// Workflow documents get "RunWorkflow" and other documents "RunWorkflow2"; DropDataflow
        /// below chooses between "RunDataflow" and "RunDataflow2" the same way.
        /// </summary>
        private void DropWorkflow(PointF pt, string path)
        {
            var templateName = DiagramDocument.FlowDocument is WorkflowDocument ? "RunWorkflow" : "RunWorkflow2";
            DropRunJob(pt, path, templateName);
		}

        private void DropDataflow(PointF pt, string path)
        {
            var templateName = DiagramDocument.FlowDocument is WorkflowDocument ? "RunDataflow" : "RunDataflow2";
            DropRunJob(pt, path, templateName);
        }

        /// <summary>
        /// Returns paths that are blank or don't end in ".lnk" unchanged; the extension test is
        /// case-insensitive, so "a.LNK" counts. Shortcuts are resolved through the Windows Script
        /// Host COM object, and an empty target keeps the original path. Any exception is shown and
        /// null is returned.
        /// </summary>
        private string ResolveLinkPath(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    return path;
                }

                if (FilePath.GetExtension(path).ToLower() != ".lnk")
                {
                    return path;
                }

                var shell = new WshShellClass();
                var shortCut = (WshShortcut) shell.CreateShortcut(path);

                if (shortCut != null && !string.IsNullOrWhiteSpace(shortCut.TargetPath))
                {
                    return shortCut.TargetPath;
                }

                return path;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }

            return null;
        }

        /// <summary>
        /// Empty and multi-table lists are ignored. Shift drops a destination, Alt a lookup,
        /// Control nothing, and no modifier a source. Only CPException is shown here; other
        /// exceptions reach OnDragDrop's catch.
        /// </summary>
        protected virtual void ProcessTableInfoDragDrop(DragEventArgs e)
        {
			var tableList = (DatabaseTableInfoList)e.Data.GetData("Selmerel.Core.DatabaseTableInfoList");

			if (tableList.Count == 0)
				return;

			if (IsDraggingNodeComingFromSchemaNode(tableList))
				return;

			var pt = GetAbsolutePoint(e);

			try
			{
                if (e.ShiftKey())
                    DropDestination(pt, tableList);
                else if (e.AltKey())
                    DropLookup(pt, tableList);
                else if (!e.ControlKey())
					DropSource(pt, tableList);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(this, ex);
			}


		}

		/// <summary>
		/// Adds a SharedConnection action when the document allows that template in its designer.
		/// It is named after the database, else the server, else "DbConnection".
		/// </summary>
		private void ProcessDbInfoDragDrop(DragEventArgs e)
		{
			var point = GetAbsolutePoint(e);
			var dbInfo = (DatabaseInfo)e.Data.GetData("Selmerel.Core.DatabaseInfo");

			var dbTemplate = FlowTemplateLoader.Instance.Get("SharedConnection");

            if(!DiagramDocument.FlowDocument.IsTemplateAllowedInDesigner(dbTemplate))
            {
                return;
            }

			var dbname = string.IsNullOrWhiteSpace(dbInfo.Database) ? dbInfo.Server : dbInfo.Database;
			dbname = string.IsNullOrWhiteSpace(dbname) ? "DbConnection" : dbname;

			var action = CreateAction(point, dbTemplate, Common.MakeValidName(dbname));
			((DataflowItemDataSharedConnection)action.ItemData).DbInfo = dbInfo;

			DiagramDocument.FlowDocument.AddAction(action, true);
		}

		/// <summary>
		/// Uses only the first table of the list. Reads the table schema through the connection's
		/// provider, builds the lookup metadata from it, and replaces the action's item data with
		/// the new lookup map.
		/// </summary>
		private void DropLookup(PointF pt, DatabaseTableInfoList tableList)
		{
			var tableInfo = tableList[0];

			var lookupTemplate = FlowTemplateLoader.Instance.Get("DBLookup");

            if(!DiagramDocument.FlowDocument.IsTemplateAllowedInDesigner(lookupTemplate))
            {
                return;
            }

			var lookup = CreateAction(pt, lookupTemplate, Common.MakeValidName(tableInfo.Name));
			var lookupItemData = new DataflowItemDataDbLookupMap { TableInfo = tableInfo, DbInfo = tableList.DbInfo };

			var databaseConnection = tableList.DbInfo.GetProvider();

			var lookupTable = databaseConnection.GetTableSchema(tableInfo, tableList.DbInfo);
			LookupMetaObject lookupMetaObject = new LookupMetaObject(lookupItemData, lookupTable, lookup.Name);

			lookupItemData.Name = lookupMetaObject.Name;
			lookupItemData.LookupMeta = lookupMetaObject;
			lookup.ItemData = lookupItemData;

			DiagramDocument.FlowDocument.AddAction(lookup, true);
		}

		/// <summary>
		/// Builds a DatabaseSource action from the first table and joins it to the tree row under
		/// the drop point when possible.
		/// </summary>
		protected virtual void DropSource(PointF pt, DatabaseTableInfoList tableList)
		{
			var action = BuildSourceOrDestAction(pt, tableList, "DatabaseSource", true);
			AddOrJoinDatabaseAction(pt, action);
		}

		/// <summary>
		/// Joins the action after the tree row under the fudge-adjusted point when a row is there
		/// and FlowDocument.CanJoin accepts it; otherwise adds it to the document as a separate
		/// action.
		/// </summary>
		private void AddOrJoinDatabaseAction(PointF pt, FlowDocumentItemAction action)
		{
			var goObject = PickObject(true, false, new PointF(pt.X + DragFudgeFactorX, pt.Y + DragFudgeFactorY), true);
			var tnc = goObject as FlowTreeNodeCollection;
			var node = tnc != null ? tnc.Header : goObject as GoTreeNode;
			var path = new ObjectPath(((FlowTree)node?.Tree)?.GetObjectPath(node));

			if (node != null && FlowDocument.CanJoin(action, path))
			{
				FlowDocument.InsertAction(action, path.ToString(), DropAction.InsertAfter);
			}
			else
			{
				FlowDocument.AddAction(action, true);
			}
		}

		/// <summary>
		/// Builds a record layout for the first table and copies its name and schema into both the
		/// reader and writer options, with CreateNewTable off. Sources get the layout directly.
		/// Destinations are filled according to their item data type, and other item data types
		/// receive nothing.
		/// </summary>
		private FlowDocumentItemAction BuildSourceOrDestAction(
			PointF pt,
			DatabaseTableInfoList tableList,
			string templateName,
			bool isSource)
		{
			var template = FlowTemplateLoader.Instance.Get(templateName);
			var action = CreateAction(pt, template, Common.MakeValidName(tableList[0].Name));
			var layout = (DbLayout) new DbLayoutBuilder(tableList.DbInfo, tableList[0]).BuildRecordLayout();

			// Chained assignment: the writer's table name is set first, and the reader's table
			// name receives the same value.
			layout.ReaderOptions.TableName = layout.WriterOptions.TableInfo.Name = tableList[0].Name;

			layout.ReaderOptions.DbInfo.TableSchema = layout.WriterOptions.TableInfo.Schema = tableList[0].Schema;

			layout.WriterOptions.CreateNewTable = false;

            if (isSource)
			{
				((DataflowItemDataSourceDatabase)action.ItemData).Layout = layout;
			}
			else
			{
				switch (action.ItemData)
				{
					case DataflowItemDataWriteStrategyDb itemData:
						itemData.Layout = layout;
						itemData.DbInfo = tableList.DbInfo;
						itemData.TableInfo = itemData.DbInfo.TableInfo = new TableInfo(tableList[0]);
						break;

					case DataflowItemDataDestinationDatabase itemData:
						itemData.Layout = layout;
						itemData.DbWriterOptions.DbInfo = tableList.DbInfo;
						itemData.DbWriterOptions.TableInfo = new TableInfo(tableList[0]);
						break;
				}
			}

			return action;
		}

		/// <summary>
		/// Adm data providers resolve the table in the internal data model. Slowly changing
		/// dimensions get the "SCD" template and other entities "FactLoad". A table missing from
		/// the model drops nothing. Other providers get "DatabaseDest".
		/// </summary>
		private void DropDestination(PointF pt, DatabaseTableInfoList tableList)
		{
			FlowDocumentItemAction dataDropped = null;

			if (tableList.DbInfo.DataProvider == DataProviderType.Adm)
			{
				var databaseModel = tableList.DbInfo.GetProvider() as ISupportsInternalDataModel;

				var model = databaseModel.GetModel(tableList.DbInfo).MetaObjects[tableList[0].Name] as IDbMetaObject;

				if (model != null)
				{
					var templateName = model.EntityType == DataModelEntityType.SlowlyChangingDimension ? "SCD" : "FactLoad";

					dataDropped = BuildSourceOrDestAction(pt, tableList, templateName, false);
				}
				else
				{
					return;
				}
			}
			else
			{
				dataDropped = BuildSourceOrDestAction(pt, tableList, "DatabaseDest", false);
			}

			if (dataDropped != null)
			{
				AddOrJoinDatabaseAction(pt, dataDropped);
			}
		}

		/// <summary>
		/// Dispatches on the toolbox payload type; payloads other than templates and functions are
		/// ignored.
		/// </summary>
		private void ProcessToolboxDragDrop(DragEventArgs e)
		{
			var toolboxType = (ToolboxType)e.Data.GetData(typeof(ToolboxType));
			object item = toolboxType.DataObject;

			switch (item)
			{
				case FlowToolBoxItemInfoTemplate _:
					ProcessTemplateDragAndDrop(e);
					break;

				case FlowToolBoxItemInfoFunction _:
					ProcessFunctionDragDro(e);
					break;
			}
		}

		/// <summary>
		/// Date and time dimension templates are limited to one per document. A second drop shows a
		/// message and adds nothing, and the first one gets the fixed DimDate1 or DimTime1 name.
		/// Other templates go straight to add or insert.
		/// </summary>
		private void ProcessTemplateDragAndDrop(DragEventArgs e)
		{
			var toolboxType = (ToolboxType)e.Data.GetData(typeof(ToolboxType));
			var infoTemplate = (FlowToolBoxItemInfoTemplate)toolboxType.DataObject;
			IFlowActionTemplate template = infoTemplate.Template;

			var point = GetAbsolutePoint(e);
			var itemAction = CreateAction(point, template);

			if (template is DataModelTemplateTableDateDimension || template is DataModelTemplateTableTimeDimension)
			{
				if (DiagramDocument.FlowDocument.Actions.Any(action => action.ActionTemplate == itemAction.ActionTemplate))
				{
					InfoBox.Show(String.Format(Messages.NotmorethanoneallowedinaDataModel.Text, itemAction.ActionTemplate.Description));
					return;
				}
				else
				{
					itemAction.Name = template is DataModelTemplateTableDateDimension ? Strings.DimDate1 : Strings.DimTime1;
				}
			}
			DragDropAddOrInsertAction(point, itemAction);
		}

		private void UnhighlightNodes()
		{
			_DraggedOverTreeNode?.UnhighlightPorts();
		}

		/// <summary>
		/// Creates a Function action named after the dragged function, with the function's display
		/// text stored in its item data.
		/// </summary>
		private void ProcessFunctionDragDro(DragEventArgs e)
		{
			var toolboxType = (ToolboxType)e.Data.GetData(typeof(ToolboxType));
			var info = (FlowToolBoxItemInfoFunction)toolboxType.DataObject;
			IMetaFunction function = info.Function;

			string template = "Function";

			var point = GetAbsolutePoint(e);
			var iftemplate = FlowTemplateLoader.Instance.Get(template);
			var itemAction = CreateAction(point, iftemplate, function.Name);

			var itemData = (DataflowItemDataFunctionMap)itemAction.ItemData;
			itemData.Function = function.Display;

			DragDropAddOrInsertAction(point, itemAction);
		}

		/// <summary>
		/// Inserts into the tree row under the drop point when there is one and the action has both
		/// inbound and outbound metadata. The row's drop action then decides the position.
		/// Otherwise the action is added on its own to the view named after this control.
		/// </summary>
		private void DragDropAddOrInsertAction(PointF pt, FlowDocumentItemAction action)
		{
            var goObject = PickObject(true,
                                        false,
                                        new PointF(pt.X + DragFudgeFactorX, pt.Y + DragFudgeFactorY),
                                        true);

            var tnc = goObject as FlowTreeNodeCollection;
            var node = tnc != null ? tnc.Header : goObject as GoTreeNode;

            if (node != null && IsEligibleForInsert(action))
            {
                var flowTree = (FlowTree)node.Tree;

                FlowDocument.InsertAction(action, flowTree.GetObjectPath(node), node.GetDropAction(this), Name);
            }
            else
            {
                DiagramDocument.FlowDocument.AddAction(action, Name, false);
            }
        }

        // this is not generic enough, hence accessed only in two places after the refactor
        private bool IsEligibleForInsert(FlowDocumentItemAction action)
        {
            return action.InboundMeta != null && action.OutboundMeta != null;
        }


        /// <summary>
        /// Records toolbox usage and creates the action, auto-naming it when no name is given, with
        /// bounds derived from the drop point and template. The action is not added to the
        /// document; every caller does that.
        /// </summary>
        private FlowDocumentItemAction CreateAction(PointF pt, IFlowActionTemplate taskTemplate, string name = null)
        {
            UsageTracker.UpdateToolboxItemUsage(taskTemplate.Name);

			var flowDocumentItemAction = name == null ? CreateNewAction(taskTemplate) : new FlowDocumentItemAction(taskTemplate, name);
			flowDocumentItemAction.NodeBounds = flowDocumentItemAction.GetBoundsInfo(pt, taskTemplate);
			
			return (flowDocumentItemAction);
        }

        /// <summary>
        /// Refuses the drop with a validation message when there is no project controller, or the
        /// selected document has no file name or isn't part of the project. Otherwise it adds an
        /// OpenApiClient action named after the operation and filled from the drag data.
        /// </summary>
        protected void ProcessWebApiRestOperationDrop(DragEventArgs eventArgs)
		{
			// This case is for the MigrationSample dragged from attachProjectWizard 
			if (IdeManager.Instance.ProjectController == null || string.IsNullOrEmpty(IdeManager.Instance.SelectedDocument.FileName) ||
				!IdeManager.Instance.ProjectController.FileExists(IdeManager.Instance.SelectedDocument.FileName))
			{
				InfoBox.ShowValidation(Messages.RestOperationDragWarning.Text);
				return;
			}

			var dragData = (ApiBrowserTreeRestOperationDragData)eventArgs.Data.GetData(typeof(ApiBrowserTreeRestOperationDragData));
			if (dragData == null)
				return;

			var point = GetAbsolutePoint(eventArgs);

			var taskTemplate = FlowTemplateLoader.Instance.Get("OpenApiClient");
			var taskItem = CreateAction(point, taskTemplate, Common.MakeValidName(dragData.RestOperation.Name));

			FillRestItemData((DataflowItemDataRestOpenApi)taskItem.ItemData, dragData);
			FlowDocument.AddAction(taskItem, true);
        }

		/// <summary>
		/// Copies the operation's details into the item data. SharingConnection is true exactly
		/// when a shared connection name is present. Pagination fields are created only when the
		/// operation has pagination info. Unsupported content types or methods only trigger
		/// warnings, and the action is still added.
		/// </summary>
		private void FillRestItemData(DataflowItemDataRestOpenApi itemData, ApiBrowserTreeRestOperationDragData dragData)
		{
			itemData.SharedConnectionName = dragData.ApiSharedConnection;
			itemData.SharingConnection = !string.IsNullOrEmpty(itemData.SharedConnectionName);

			itemData.RestMethod = dragData.Method;
			itemData.IsReadOnlyMode = false;

			if (dragData.RestOperation.PaginationInfo != null)
			{
				// The cast to IPaginationInfo is required to avoid the overload which takes RestOperation.PaginationInfo as a parameter
				// Because PaginationInfo inherits from IPaginationInfo that overload is also applicable and thus chosen by the compiler because it is more specific
				// This causes the autocomplete drop-down to incorrectly appear when RestOperation.PaginationInfo is a:
				// PaginationFieldsWithParameters
				// PaginationFieldsInHeader
				// PaginationFieldsInBody

				itemData.PaginationFields = PaginationFieldsBase.CreateInstance(dragData.RestOperation.PaginationInfo as IPaginationInfo);
			}
			

			itemData.Summary = dragData.RestOperation.Summary;
			itemData.Resource = dragData.RestOperation.ResourcePath;
			itemData.RestApiResponses = dragData.RestOperation.Responses;

			itemData.RequestBody = dragData.RestOperation.RequestBody;

			itemData.RequestFormat = dragData.RestOperation.RequestFormat;
			itemData.ResponseHeaders = dragData.RestOperation.ResponseHeaders;

			itemData.NextPageHeader = dragData.RestOperation.NextPageHeader;
			itemData.InputText = dragData.InputText;
			itemData.ResponseText = dragData.ResponseText;
			itemData.ContentType = dragData.RestContentType;

			// Add allowed values for this property from OpenApi
			itemData.RestParameters = dragData.RestOperation.RestParameterPropertiesList.Where(x => x.ParameterType == RestParameterLocationType.HeaderParam || x.ParameterType == RestParameterLocationType.QueryParam || x.ParameterType == RestParameterLocationType.Body).ToList();

			ContentTypeUnSupportedCheck(itemData.ContentType);

			MethodTypeUnSupported(dragData?.RestOperation?.Method);
		}

		/// <summary>
		/// Warns when the method string is not the name of a RestMethod member; the comparison is
		/// case-sensitive.
		/// </summary>
		private void MethodTypeUnSupported(string method)
		{
			if (!Enum.IsDefined(typeof(RestMethod), method))
			{
				InfoBox.ShowWarning(this, string.Format(Messages.UnsupportedMethodtype.Text, method));
			}
		}

		/*
		 * Till know following cases will be considered for content-type-
		 * 1. application/json - standard content which we support
		 * 2. application/json; charset=utf-8 or some other charset value - because a lot of APIs can use this json type with some charset
		 * 3. showing warning for any other content type like application/soap, application/xml, text/plain, text/html, application/x-zip etc. since their json is not in proper format
		 */
		private void ContentTypeUnSupportedCheck(string restContentType)
		{
			// An empty content type produces no warning.
			if (string.IsNullOrEmpty(restContentType))
			{
				return;
			}

			// The check is case-sensitive, so "application/json; charset=utf-8" passes while
			// "Application/JSON" triggers the warning.
			if (restContentType != "application/json" && !restContentType.StartsWith("application/json"))
			{
				InfoBox.ShowWarning(this, string.Format(Messages.UnsupportedContentType.Text, restContentType));
			}
		}
    }
}
