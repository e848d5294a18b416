/*
 * Tree node inside a flow tree. It resolves its item data from its own tree, or else from its
 * top-level object. In data-model views it checks drops of other FlowTreeNodes and copies the
 * selected elements. It builds map ports by side according to its meta element or meta object, and
 * allows maps according to readability, writeability or port indicators. It also assembles a
 * context menu that differs for headers and element nodes.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;
using TreeNode = Selmerel.TransferControls.GoTreeNode;

namespace Selmerel.TransferControls
{
	public class FlowTreeNode : TreeNode
	{
		public FlowTreeNode()
		{
		}

		public string ItemDataName 
		{
			get
			{
				return this.ItemData.Name;
			}
		}

		/// <summary>
		/// A drag and drop copy between nodes requires both the target and the source to pass this
		/// check.
		/// </summary>
		public bool IsItemDataDataModel()
		{
			return ItemData is DataModelItemDataEntityBase;
		}

		/// <summary>
		/// Checks if the data being dragged is a dropped object that
		/// can have a map to this flow tree node.
		/// </summary>
		/// <param name="view">The view from which the object is being dragged.</param>
		/// <param name="evt">GoEvent args.</param>
		/// <returns>True if the tree node can't have a map to the dragged
		/// object and false otherwise.</returns>
		public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
		{
			// Only data-model views get this extra check; every other view goes straight to the
			// base decision.
			if (view is DiagramViewDataModelBase)
			{
				if (!view.CanInsertObjects())
				{
					return true;
				}

				// When no dragged tree node is found, the base class decides.
				var draggedNode = (FlowTreeNode)GetDraggedTreeNode(view, evt);
				if (draggedNode != null)
					return OnSelectionDropRejectDataModel(draggedNode);
			}

			return base.OnSelectionDropReject(evt, view);
		}

		/// <summary>
		/// Rejects a drop onto the same top-level object it came from, and any drop unless both
		/// nodes hold data-model entity item data.
		/// </summary>
		private bool OnSelectionDropRejectDataModel(FlowTreeNode sourceOfDragging)
		{
			if (TopLevelObject == sourceOfDragging.TopLevelObject)
				return true;

			return !IsItemDataDataModel() || !sourceOfDragging.IsItemDataDataModel();
		}

		public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
		{
			if (view is DiagramViewDataModelBase)
			{
				HideBubbleToolTip(view);

				var draggedNode = (FlowTreeNode)GetDraggedTreeNode(view, evt);

				if (draggedNode != null)
				{
					OnSelectionDroppedDataModel(draggedNode, (DiagramViewDataModelBase)view);
				}
			}

			return base.OnSelectionDropped(evt, view);
		}

		private void OnSelectionDroppedDataModel(FlowTreeNode sourceOfDragging, DiagramViewDataModelBase view)
		{
			// Copies by name every node in the view's selection, not only the dragged node, into
			// the target item at this node's text.
			if (IsItemDataDataModel() && sourceOfDragging.IsItemDataDataModel())
			{
				var dataModel = (DataModelDocument)view.FlowDocument;
				var names = new List<string>();

				foreach (GoObject item in view.Selection)
				{
					names.Add(((GoNode)(TreeNode)item).Text);
				}

				dataModel.CopyElements(sourceOfDragging.ItemData.Name, names.ToArray(), this.ItemData.Name, this.Text);
			}
		}


		/// <summary>
		/// Returns a port or null. With link-map support and only Meta set, MiddleLeft gets a
		/// LinkMapPort when the path is mappable and MiddleRight gets a MapPort. With a MetaElement
		/// only MiddleRight gets a port. Any other case gets a MapPort on every spot. A null port
		/// leaves that side without a port, which the locator commands check later.
		/// </summary>
		protected override GoPort MakePort(int spot)
		{
			var itemData = this.ItemData;

			MapPort port = null;
			if (itemData is ISupportsLinkMaps)
			{
                if (MetaElement == null && Meta != null)
				{
					if (spot == GoObject.MiddleLeft && IsLinkMappable((ISupportsLinkMaps)itemData))
						port = new LinkMapPort();
					else if (spot == GoObject.MiddleRight)
						port = new MapPort();
				}
				else if (MetaElement != null)
				{
					if (spot == GoObject.MiddleRight)
						port = new MapPort();
				}
				else
					port = new MapPort();
			}
			else
				port = new MapPort();

			if (port != null)
			{
				port.FromSpot = spot;
			}
			return port;
		}

		public override void Init(
			string imgname, 
			string s, 
			bool header)
		{
			base.Init(imgname, s, header);
			Label.Bold = header;
		}

		/// <summary>
		/// Builds the dotted path from the root down, so a meta "C" under "B" under "A" becomes
		/// "A.B.C". It then compares this path for exact string equality with each mappable
		/// incoming path.
		/// </summary>
		private bool IsLinkMappable(ISupportsLinkMaps itemData)
		{
			string[] mappablePaths = itemData.GetMappableIncomingPaths();
			var thisPath = Meta.Name;

			for (var current = Meta.Parent; current != null; current = current.Parent)
			{
				thisPath = current.Name + "." + thisPath;
			}

			return mappablePaths.Any(path => thisPath == path);
		}

		protected override bool IsIncomingMapAllowed()
		{
			// Elements take incoming maps only when writeable; meta objects reject them when
			// their inbound ports are hidden.
			if (MetaElement != null)
				return MetaElement.IsWriteable();

			// With no Meta, or a Meta without indicators, the incoming map is allowed.
			return Meta == null || !(Meta is IMetaObjectWithIndicators) || !((IMetaObjectWithIndicators)Meta).Indicator.HasFlag(MetaObjectIndicators.HideInboundPorts);
		}

		protected override bool IsOutgoingMapAllowed()
		{
			// Elements give outgoing maps only when readable; meta objects refuse them when
			// their outbound ports are hidden.
			if (MetaElement != null)
				return MetaElement.IsReadable();

			// The same fallback as for incoming maps: no Meta, or no indicators, allows the
			// outgoing map.
			return Meta == null || !(Meta is IMetaObjectWithIndicators) || !((IMetaObjectWithIndicators)Meta).Indicator.HasFlag(MetaObjectIndicators.HideOutboundPorts);
		}

		/// <summary>
		/// Starts in-place label editing on this node.
		/// </summary>
		public void Rename(DiagramViewFlowBase view)
		{
			DoBeginEdit(view);
		}

		/// <summary>
		/// Headers get object-node commands and other nodes get action commands. Meta transform
		/// commands are appended in both cases, and the helpers insert null entries between command
		/// groups.
		/// </summary>
		protected override List<ICommand> GetContextSpecificCommands()
		{
			List<ICommand> commands = base.GetContextSpecificCommands();

			if (IsHeader)
				AddObjectNodeCommands(commands);
			else
				AddActionNodeCommand(commands);

			AddMetaTransformCommands(commands);

			return commands;
		}

		private void AddActionNodeCommand(List<ICommand> commands)
		{
			// Data-model entity nodes get only the entity popup commands; the early return skips
			// lineage, remove, locator and normalize entries.
			if (ItemData is DataModelItemDataEntityBase)
			{
				AddDataModelEntityCommands(commands);
				return;
			}

			AddAddElementActionCommands(commands);
			commands.Add(new FlowCommandShowLineage(this));
			AddElementRemoveCommands(commands);
			AddMapLocatorCommands(commands);
			AddNormalizeTransformationCommands(commands);
			AddDenormalizeTransformationCommands(commands);
		}

        private void AddDataModelEntityCommands(List<ICommand> commands)
        {
            // Adds commands only for table item data whose MetaElement is a DbLayoutField;
            // otherwise it adds nothing.
            if(ItemData is DataModelItemDataEntityTable dataModelTableItemData)
            {
                var popupMenus = new DataModelGeneralElementPopupMenuFlow();
                if (MetaElement is DbLayoutField metaElement)
                {
                    commands.AddRange(popupMenus.GetElementPopupCommands(dataModelTableItemData, metaElement, this));
                }
			}
        }

        private void AddElementRemoveCommands(List<ICommand> commands)
		{
			// Removal is offered only when the flow tree's item data allows adding and removing
			// elements at this node's ObjectPath.
			if (FlowTree.ItemData.CanAddRemoveElement(ObjectPath))
			{
				commands.Add(null);
				commands.Add(new FlowCommandTreeNodeRemoveElement(this));
				commands.Add(new FlowCommandTreeNodeRemoveElementCascade(this));
			}
		}

		private void AddMapLocatorCommands(List<ICommand> commands)
		{
			commands.Add(new FlowCommandTreeNodeLocateParent(this));

			// The source locator depends on a left port and the destination locator on a right
			// port, matching what MakePort created.
			if (LeftPort != null)
				commands.Add(new FlowCommandTreeNodeLocateMappedSource(this));

			if (RightPort != null)
				commands.Add(new FlowCommandTreeNodeLocateMappedDestinations(this));
		}

		private void AddDenormalizeTransformationCommands(List<ICommand> commands)
		{
			if (FlowTree.ItemData is DataflowItemDataDenormalize)
			{
				commands.Add(null);
				commands.Add(new FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames(this));
			}
		}

		private void AddNormalizeTransformationCommands(List<ICommand> commands)
		{
			if (FlowTree.ItemData is DataflowItemDataNormalize)
			{
				commands.Add(null);
				commands.Add(new FlowCommandTreeNodeApplyToAllGroups(this));
				commands.Add(new FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames(this));
			}
		}

		private void AddMetaTransformCommands(List<ICommand> commands)
		{
			// Shown when the tree's item data supports either inbound or outbound meta transforms;
			// only headers also get the collapse-subnodes entry.
			if (FlowTree.ItemData is ISupportsInboundMetaTransform || FlowTree.ItemData is ISupportsOutboundMetaTransform)
			{
				commands.Add(null);
				commands.Add(new FlowCommandTreeNodeMetaTransfomLayout(this));

				if (IsHeader)
					commands.Add(new FlowCommandTreeNodeMetaTransformCollapseSubnodes(this));

				commands.Add(new FlowCommandTreeNodeMetaTransformHide(this));
			}
		}

		/// <summary>
		/// The order of these calls sets the menu order, with the add-action entries placed before
		/// the remove-object entry.
		/// </summary>
		private void AddObjectNodeCommands(List<ICommand> commands)
		{
			commands.Add(new FlowCommandTreeNodeRemoveAllElements(this));
			commands.Add(new FlowCommandTreeNodeRemoveAllMaps(this));
			AddAddActionCommands(commands);
			commands.Add(new FlowCommandTreeNodeRemoveObjectNode(this));
			commands.Add(null);
			commands.Add(new FlowCommandTreeNodeCopyLayout(this));
			commands.Add(new FlowCommandTreeNodePasteLayout(this));
			commands.Add(new FlowCommandTreeNodePasteLayoutReplace(this));
			commands.Add(new FlowCommandTreeNodePasteLayoutAddElements(this));
			commands.Add(null);
			commands.Add(new FlowCommandTreeNodeLocateParent(this));
			commands.Add(new FlowCommandTreeNodeMakeCollection(this));
			commands.Add(new FlowCommandTreeNodeMakeSingleInstance(this));
		}

		private void AddAddActionCommands(List<ICommand> commands)
		{
			DataflowToolbarBuilder builder = new DataflowToolbarBuilder();
			builder.AddAddActionTransformCommands(commands, this);
			builder.AddActionWriteCommands(commands, this);
		}

		private void AddAddElementActionCommands(List<ICommand> commands)
		{
			DataflowToolbarBuilder builder = new DataflowToolbarBuilder();
			builder.AddActionsForElementCommands(commands, this);
		}

        /// <summary>
        /// Get the ItemData corresponding to this node.
        /// </summary>
        protected IFlowItemData ItemData
        {
            // Checks the node's own Tree first, then the tree of a top-level tree node, then the
            // item of a top-level flow node. Returns null if none of these apply.
            get
            {
                IFlowItemData retval = null;
                if (Tree != null)
                    retval = ((FlowTree)Tree).ItemData;
                else if (TopLevelObject is IGoTreeNode)
                    retval = ((FlowTree)((IGoTreeNode)TopLevelObject).Tree).ItemData;
                else if (TopLevelObject is IFlowNode)
                    retval = ((IFlowNode)TopLevelObject).Item.ItemData;
                return retval;
            }
        }

	}
}
