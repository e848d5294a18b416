/*
 * Draws one data model entity as a node in a data-model diagram view, behind a single box port
 * that covers the whole node and serves as both its incoming and outgoing link port. During a
 * drag, OnEnterLeave asks the view whether a drop would be rejected and turns the red highlight on
 * or off. OnSelectionDropReject lets the document's CanMerge decide whether another entity node
 * may be dropped here. OnSelectionDropped then merges a dropped entity node into this one, or
 * copies the selected elements from a dropped tree node. DecorateMode picks the header colour and
 * icon from the entity type and the body colour from the theme, and LayoutChildren keeps the port
 * sized to the node.
 */
using System.Collections.Generic;
using System.Drawing;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// A node that displays a data model
	/// </summary>
	internal class DataModel2Node : BaseFlowNode
	{
        /// <summary>
        /// The only port of this node: both GetIncomingPort and GetOutGoingPort return it. It is
        /// created in Init and sized to the node in LayoutChildren.
        /// </summary>
        private SelmerelBoxPort myPort;

		/// <summary>
		/// Fill colour for the outer box. AssignHeaderColor sets it from the visual theme and
		/// DecorateMode applies it.
		/// </summary>
		public Color BodyColor { get; set; }

		#region Constructors
		/// <summary>
		/// Constructor, the empty one required for serialization
		/// </summary>
		public DataModel2Node()
		{
		}

		/// <summary>
		/// Construct a DataModel2Node
		/// </summary>
		public DataModel2Node(IFlowActionTemplate taskTemplate, string name) : base(taskTemplate, name)
		{
		}

		/// <summary>
		/// Construct a DataModel2Node
		/// </summary>
		public DataModel2Node(FlowDocumentItemAction action) : base(action)
		{
		}

		/// <summary>
		/// Do the local initialization of the object, called once on construction and once more on serialization
		/// </summary>
		public override void Init()
		{
			// Set before base.Init runs, and set again in RefreshTree before each base refresh, so
			// the header stays hidden.
			ShowHeader = false;
			
			base.Init();
            // The port is created only after base.Init, so LayoutChildren calls made during base
            // initialisation find myPort null and return early.
            myPort = new SelmerelBoxPort();
            myPort.DoubleClick += MyPort_DoubleClick;
            myPort.LinkPointsSpread = true;
            myPort.Selectable = false;
            myPort.Brush = null;
            IsSorted = true;
            var view = (TreeRenderer.Context.View as DiagramViewDataModelBase);

            // Later children are painted over earlier ones. When linking is enabled, the port goes
            // on top and catches the mouse; otherwise it is inserted first, beneath the other
            // parts.
            if (view.LinkMode != LinkMode.None)
                Add(myPort);
            else
                Insert(0, myPort);

            Collapse();
        }

        private void MyPort_DoubleClick(object sender, SelmerelGoInputEventArgs args)
        {
            // The port covers the whole node and takes the double-click, so the click is passed on
            // to the header.
            Header.OnDoubleClick(args.InputEventArgs, args.View);
        }

        public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
		{
			if (view is DiagramViewDataModelBase)
			{
				// Returning true rejects the drop, so a view that cannot insert objects rejects
				// every drop.
				if (!view.CanInsertObjects())
					return true;
				var node = GetDraggedTreeNode(view, evt);
				if (node != null)
				{
					return OnSelectionDropRejectDataModel(node, (DiagramViewDataModelBase) view);
				}
				// Fallback when the primary selection object is not itself an entity node: the
				// top-level object of the primary selection is checked instead.
				if (evt.GoObject.TopLevelObject is DataModel2Node)
				{
					var d = view as DiagramViewDataModelBase;
					if (d != null)
					{
						if ((view.Selection?.Primary?.TopLevelObject as DataModel2Node) is { } dragNode)
						{
							return OnSelectionDropRejectDataModel(dragNode, d);
						}
					}
				}
			}

			return base.OnSelectionDropReject(evt, view);
		}

        private bool OnSelectionDropRejectDataModel(FlowTreeNode sourceOfDragging)
		{
			// Don't allow dropping in a data model node
			return true;
		}

		private bool OnSelectionDropRejectDataModel(DataModel2Node sourceOfDragging, DiagramViewDataModelBase view)
		{
			// Dropping a node onto itself is not rejected. Another node is rejected unless the
			// document can merge it into this one. Outside a DataModelDocument nothing is rejected
			// here.
			if (view.FlowDocument is DataModelDocument dataModel)
			{
				if (sourceOfDragging.Item.Name == Item.Name)
					return false;
				return !dataModel.CanMerge(sourceOfDragging.Item.Name, Item.Name);
			}
			
			return false;
		}

		/// <summary>
		/// Called when the user has dropped a tree node on top of us
		/// </summary>
		public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
		{
			// The drop ends the drag, so the highlight is cleared first.
			DrawsInsertionLine = false;
			if (view is DiagramViewDataModelBase)
			{
				// Checked in order: a dragged entity node leads to a merge, a dragged GoTreeNode
				// leads to an element copy, and otherwise the top-level object of the primary
				// selection is tried.
				var node = GetDraggedTreeNode(view, evt);
				var node1 = (FlowTreeNode)GetDraggedFlowTreeNode(view, evt);
				if (node != null)
				{
					OnSelectionDroppedDataModel(node, (DiagramViewDataModelBase) view);
				}
				else if (node1 != null)
				{
					OnSelectionDroppedDataModel(node1, (DiagramViewDataModelBase) view);
				}
				else if ((view.Selection.Primary.TopLevelObject) is DataModel2Node dataModelNode)
				{
					OnSelectionDroppedDataModel(dataModelNode, (DiagramViewDataModelBase) view);
				}
			}
			
			return base.OnSelectionDropped(evt, view);
		}
		#endregion

		#region InsertionLine
		private bool _DrawsInsertionLine;

		public bool DrawsInsertionLine
		{
			get { return _DrawsInsertionLine; }
			set
			{
				// The views are repainted only when the value actually changes, because
				// OnEnterLeave assigns it on every enter and leave.
				if (_DrawsInsertionLine != value)
				{
					_DrawsInsertionLine = value;
					InvalidateViews();
				}
			}
		}

		public override void Paint(Graphics g, GoView view)
		{
			base.Paint(g, view);
			if (DrawsInsertionLine)
			{
                var pen = new Pen(Color.Red, 2);
                // When the node is collapsed, the rectangle stops at the header height and does
                // not enclose the full box.
                g.DrawRectangle(pen, OuterBox.Left, OuterBox.Top, OuterBox.Width, IsExpanded ? OuterBox.Height : Header.Height);
				pen.Dispose();
			}
		}

        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
		{
            // The highlight shows only when the pointer enters this node, the dragging tool is
            // active, and the view would accept a drop at the last input.
            if (to == this &&
                view.Tool is GoToolDragging &&
                !view.DoSelectionDropReject(view.LastInput))
				DrawsInsertionLine = true;
			else
				DrawsInsertionLine = false;
			return base.OnEnterLeave(from, to, view);
		}

		private void OnSelectionDroppedDataModel(FlowTreeNode sourceOfDragging, DiagramViewDataModelBase view)
		{
			// Copies only when the source holds data-model item data that differs from this node's
			// item. Each selected object is cast to GoTreeNode and its Text is used as an entity
			// name.
			if (sourceOfDragging.IsItemDataDataModel() && ItemData.Name != sourceOfDragging.ItemDataName)
			{
				var dataModel = (DataModelDocument)view.FlowDocument;
				var entities = new List<string>();
				foreach (var node in view.Selection)
					entities.Add(((GoTreeNode)node).Text);
				dataModel.CopyElements(sourceOfDragging.ItemDataName, entities.ToArray(), Text, "");
			}
		}

		private void OnSelectionDroppedDataModel(DataModel2Node sourceOfDragging, DiagramViewDataModelBase view)
		{
			if (view.FlowDocument is DataModelDocument)
			{
				try
				{
					var dataModel = (DataModelDocument)view.FlowDocument;
					// The dragged entity is merged into this one; a node dropped on itself is
					// skipped. A TransferException from the merge is shown in an error box instead
					// of propagating.
					if (sourceOfDragging.Item.Name != Item.Name)
						dataModel.Merge(sourceOfDragging.Item.Name, Item.Name);
				}
				catch (TransferException ex)
				{
					InfoBox.ShowError(ex);
				}
			}
		}

        protected override string GetToolTipForHeader()
        {
			if (ItemData is DataModelItemDataEntityTable entityTable)
            {
                // For example, a fact table named Sales gives the tooltip "Sales (Fact)".
                return entityTable.Name + " (" + entityTable.EntityType + ")";
            }

			return base.GetToolTipForHeader();
        }

        #endregion

        protected static DataModel2Node GetDraggedTreeNode(GoView view, GoObjectEventArgs evt)
		{
			// Returns the primary selection only when it is an entity node, and null otherwise.
			return view.Selection.Primary.SelectionObject as DataModel2Node;
		}

		protected static GoTreeNode GetDraggedFlowTreeNode(GoView view, GoObjectEventArgs evt)
		{
			return view.Selection.Primary?.SelectionObject as GoTreeNode;
		}

		protected override HeaderNodeBase CreateHeader()
		{
			return new DatamodelHeaderNode();
		}

		protected override void DecorateMode()
		{
			base.DecorateMode();
			
			HideMappingPorts = true;
			
			// Header and OuterBox are checked for null because this can run before they exist.
			if (Header != null)
				AssignHeaderColor();

			if (OuterBox != null)
			{
				OuterBox.PenColor = Color.Empty;
				// With the same colour at both ends, the gradient is a solid fill. BodyColor was
				// just set by AssignHeaderColor, unless the header was missing.
				OuterBox.FillSimpleGradient(BodyColor, BodyColor, 32);
			}
		}

		public override IGoPort GetOutGoingPort(FlowDocumentLinkType linkType)
		{
            // The link type is ignored: every link uses the single node-wide port.
            return myPort;
		}

        public override IGoPort GetIncomingPort()
		{
             return myPort;
		}

		protected override void RefreshLinkPortVisibility()
		{
			if (Header != null)
			{
				// The header's own ports are hidden, so links attach only to myPort.
				Header.ShowIncomingPorts = false;
				Header.ShowOutgoingPorts = false;
			}
		}

		protected virtual void AssignHeaderColor()
		{
            var flowColors = FlowColors.Instance;
            // Entity tables get a colour and icon per entity type. Any other item gets the source
            // header colour and the template's image.
            if (Item.ItemData is DataModelItemDataEntityTable)
            {
                AssignEntityTableHeaderColor();
            }
            else 
            {
                HeaderColor = flowColors.HeaderSourceColor;
                Image = TaskTemplate.Image;
            }
			// The header border matches the header fill, so no separate border shows.
			HeaderBorderColor = HeaderColor;
            if(BaseColorSchemeFactory.VisualTheme != VisualThemes.DarkMode)
                BodyColor = flowColors.OuterBoxDefaultColor;
            else
                BodyColor = flowColors.OuterBoxDarkDefaultColor; 

            RightTree.SelectionTextColor = flowColors.HeaderDefaultTextColor;
            
		}

        private void AssignEntityTableHeaderColor()
        {
            var entityTableItem = (DataModelItemDataEntityTable)Item.ItemData;
            var flowColors = FlowColors.Instance;

            // Dimensions also choose an icon by DimensionType (date, time or other). Entity types
            // not listed fall back to the default colour and general icon.
            switch (entityTableItem.EntityType)
            {
                case DataModelEntityType.Fact:
                    HeaderColor = flowColors.DatamodelHeaderFactColor;
                    Image = IconManager.GetImage(Localizable.Images.DataModelFact);
                    break;
                case DataModelEntityType.Dimension:
                    HeaderColor = flowColors.DatamodelHeaderDimensionColor;

                    if (entityTableItem.DimensionType == DimensionType.Date)
                        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
                    else if(entityTableItem.DimensionType == DimensionType.Time)
                        Image = IconManager.GetImage(Localizable.Images.DataModelTimeDimension);
                    else
                        Image = IconManager.GetImage(Localizable.Images.DataModelDimension);
                    break;
                case DataModelEntityType.Aggregate:
                    HeaderColor = flowColors.DatamodelHeaderAggregateColor;
                    Image = IconManager.GetImage(Localizable.Images.DataModelAggregate);
                    break;
                case DataModelEntityType.Master:
                    HeaderColor = flowColors.DatamodelHeaderMasterColor;
                    Image = IconManager.GetImage(Localizable.Images.DataModelMaster);
                    break;
                case DataModelEntityType.Transaction:
                    HeaderColor = flowColors.DatamodelHeaderTransactionColor;
                    Image = IconManager.GetImage(Localizable.Images.DataModelTransaction);
                    break;
                default: 
                    HeaderColor = flowColors.DatamodelHeaderDefaultColor;
                    Image = IconManager.GetImage(Localizable.Images.DataModelGeneral);
                    break;
            }
        }

        public override List<ICommand> GetContextSpecificCommands()
        {
            // if it is a datamodel document, call entity popup.
            if (Document is DiagramDocumentDataModelGeneral)
            {
                var entityPopupMenu = new DatamodelGeneralEntityPopupMenuFlow();
                return entityPopupMenu.GetEntityPopupCommands(Items);
            }

            var virtualEntityMenu = new DatamodelVirtualEntityPopupMenuFlow();
            return virtualEntityMenu.GetEntityPopupCommands(Item);
        }

        public override void RefreshTree(bool resetViewState = false, bool requiresExpanding = false)
		{
			ShowHeader = false;
			base.RefreshTree(resetViewState, requiresExpanding);
		}

		// Move the port to the same place as the object
		public override void LayoutChildren(GoObject childchanged)
		{
			base.LayoutChildren(childchanged);

			// Called in base class as virtual function before any objects initialized
			if (Initializing || myPort == null)
				return;

			myPort.Bounds = EffectiveBounds;
			// This needs to be inflated out by one to cover the selection handles
			var rect = EffectiveBounds;
			// Inflate grows the rectangle by one on each side: bounds at (10,10) sized 100x40
			// become (9,9) sized 102x42, covering the selection handles.
			rect.Inflate(1, 1);
			myPort.Bounds = rect;
		}
	}
}
