/*
 * Represents one action of a flow document as a diagram node, with a header, a left tree and a
 * right tree. Setting Item triggers Refresh, which rebuilds in a fixed order: the metadata, the
 * colours and icons, the tree contents, and the links re-read from the flow document's maps. The
 * document's observing flag is paused during the rebuild and restored afterwards. Error and
 * monitoring state decide the highlight and the tooltip. A right click assembles a context menu
 * from command groups chosen by the item's template, its data interfaces, licensing and the
 * document type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Docking.WinForms;
using Selmerel.Transfer.Dataflow;
using Northwoods.Go;
using Northwoods.Go.Layout;
using IContainer = System.ComponentModel.IContainer;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Abstract base for flow diagram nodes. Most state, such as Header, the trees, the colours and
	/// the images, is inherited, and this class keeps those parts in step with the bound
	/// FlowDocumentItemAction.
	/// </summary>
	public abstract class BaseFlowNode : GoContainer, IShape, IFlowNode
	{
		public long Id { get; set; }

		/// <summary>
		/// Returns the first port from GetOutGoingPorts, or null when there are no ports or the
		/// array is empty.
		/// </summary>
		public virtual IGoPort GetOutGoingPort(FlowDocumentLinkType linkType)
		{
			var ports =  GetOutGoingPorts();
			if (ports == null || ports.Length == 0)
				return default;
			return ports[0];
        }
        /// <summary>
        /// Uses the view as the popup's owner when one is set; otherwise a fresh, unattached
        /// Control is created on each read and stored in contextControl.
        /// </summary>
        public virtual Control ContextControl
        {
            get
            {
                if (View == null)
                {
                    contextControl = new Control();
                }
                else
                {

                    contextControl = View;
                }

                return contextControl;
            }
        }
        public bool IsInError
        {
            get;set;
        }
        private PopupMenuBase PopupMenu;
        private Control contextControl;

        /// <summary>
        /// Zero when there is no header, so layout math can subtract it unconditionally.
        /// </summary>
        internal float HeaderHeight
        {
            get
            {
                if (Header == null)
                {
                    return 0;
                }
                return ((GoObject)Header).Height;
            }
        }

        /// <summary>
        /// Alias for Item; ItemData and the menu builders go through it, so they need Item to be
        /// set.
        /// </summary>
        private FlowDocumentItemAction Action
        {
            get
            {
                return Item;
            }
        }

        protected IFlowItemData ItemData
        {
            get
            {
                return Action.ItemData;
            }
        }

        /// <summary>
        /// Casts Document to DiagramDocumentFlowBase, so this throws if the node sits in another
        /// document type or in none.
        /// </summary>
        protected FlowDocument FlowDocument
        {
            get
            {
                return ((DiagramDocumentFlowBase)Document).FlowDocument;
            }
        }

        public IFlowActionTemplate TaskTemplate { get; set; }

		/// <summary>
		/// Assigning an action immediately runs the full Refresh, so the node redraws and re-links
		/// whenever it is rebound.
		/// </summary>
		public FlowDocumentItemAction Item
		{
			get
			{
				return this._Item;
			}
			set
			{
				this._Item = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// Reads the selection of the IDE's active diagram window, not of this node's own view.
		/// Returns null when there is no diagram window, the selection is empty, or any selected
		/// object is a tree node; otherwise it collects the Item of each selected object whose
		/// top-level object is a flow node.
		/// </summary>
		protected FlowDocumentItemAction[] Items
        {
			get
			{
				var documentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowDiagram;
				if (documentWindow?.DiagramView.Selection?.First?.TopLevelObject == null)
				{
					return default;
				}
				var selection = documentWindow.DiagramView.Selection;
				if (selection.Any(x => x is GoTreeNode))
				{
					return default;
				}
				else
				{
					return selection.Where(obj => obj.TopLevelObject is IFlowNode).Select(obj => ((IFlowNode)obj).Item).ToArray();
				}
			}
        }

		/// <summary>
		/// Applies the standard collapsed and expanded size limits; with the constants below, a
		/// collapsed node can range from 80x35 up to 1000x35.
		/// </summary>
		public BaseFlowNode()
		{
			this.MinimumCollapsedSize = new SizeF(StandardCollapsedMinWidth, StandardCollapsedMinHeight);
			this.MaximumCollapsedSize = new SizeF(StandardCollapsedMaxWidth, StandardCollapsedMaxHeight);
			this.MinimumExpandedSize = new SizeF(StandardExpandedMinWidth, StandardExpandedMinHeight);
		}

		/// <summary>
		/// TaskTemplate is assigned before Item because the Item setter refreshes, and decoration
		/// reads TaskTemplate's image and description.
		/// </summary>
		public BaseFlowNode(IFlowActionTemplate taskTemplate, string name) : this()
		{
			this.TaskTemplate = taskTemplate;
			this.Item = new FlowDocumentItemAction(taskTemplate, name);
		}

		public BaseFlowNode(FlowDocumentItemAction action)
		{
			this.TaskTemplate = action.ActionTemplate;
			this.Item = action;
		}

		/// <summary>
		/// Clears ErrorMessage first, so a cleared error on the item data also clears the node;
		/// only ItemData.ErrorInfo.Message is copied.
		/// </summary>
		private void SetAnyErrors()
		{
			this.ErrorMessage = null;
			if (this.Item == null || this.Item.ItemData == null || this.Item.ItemData.ErrorInfo == null)
			{
				return;
			}
			this.ErrorMessage = this.Item.ItemData.ErrorInfo.Message;
		}

		/// <summary>
		/// Refreshes without clearing the trees' view state, then re-applies the collapse-button
		/// flag to the header.
		/// </summary>
		public virtual void Refresh()
		{
			this.Refresh(false);
			this.RefreshHeader();
		}

		public virtual void Rename(GoView view)
		{
			this.Header.StartEditLabel(view);
		}

		/// <summary>
		/// For a destination lookup, a double-tree or parameter-tree node searches LeftTree by full
		/// path. Otherwise RightTree is searched among root nodes only, as a source tree when
		/// isSource is true and as a destination tree when it is false.
		/// </summary>
		public GoTreeNode GetTreeNode(string path, bool isSource)
		{
			GoTreeNode treeNode = null;
			if (!isSource && ShowDoubleTree)
			{
				treeNode = LeftTree.GetNode(path);
			}
			else if (!isSource && AttachParameterTree)
			{
				treeNode = LeftTree.GetNode(path);
			}
			else if (isSource)
			{
				treeNode = RightTree.GetNode(path, TreeSearchType.SourceTree | TreeSearchType.RootNodeOnly);
			}
			else
			{
				treeNode = RightTree.GetNode(path, TreeSearchType.DestinationTree | TreeSearchType.RootNodeOnly);
			}

			return treeNode;
		}

        public string ErrorMessage { get; set; }

		/// <summary>
		/// Sets the shape type and recomputes the header and tree metadata from the current Item.
		/// </summary>
		public void Decorate(IFlowActionTemplate taskTemplate, FlowActionTemplateType templateType)
		{
			ShapeType = templateType;
			AssignMeta();
		}

		protected override HeaderNodeBase CreateHeader()
		{
			return new StandardHeaderNode();
		}

		/// <summary>
		/// Binds the new tree to the current item data, so Item must be set before the base class
		/// builds trees.
		/// </summary>
		protected override GoTree CreateTree()
		{
			var goTree = new FlowTree(Item.ItemData);
			goTree.IgnoreIONodes = Item.ActionTemplate.IgnoreInputOutputNodes;
			return goTree;
		}

	    /// <summary>
	    /// Layout constants in diagram units; the collapsed height and the collapsed min and max
	    /// heights are all 35, so a collapsed node never changes height.
	    /// </summary>
	    public const float StandardSingleTreeShapeWidth = 180;
	    public const float StandardDoubleTreeShapeWidth = 140;
	    public const float StandardExpandedShapeHeight = 100;
	    public const float StandardCollapsedShapeHeight = 25 + 10;
	    public const float StandardCollapsedMinWidth = 80;
	    public const float StandardCollapsedMinHeight = 25 + 10;
	    public const float StandardCollapsedMaxWidth = 1000;
	    public const float StandardCollapsedMaxHeight = 25 + 10;
	    public const float StandardExpandedMinWidth = 140;
	    public const float StandardExpandedMinHeight = 30 + 30;
	    public const float StandardExpandedMaxWidth = 1000;
	    public const float StandardExpandedMaxHeight = 1000;

	    /// <summary>
	    /// Any failure while building or showing the menu is reported in an error box, and the base
	    /// handler still runs either way.
	    /// </summary>
	    public override bool OnContextClick(GoInputEventArgs evt, GoView view)
		{
			try
			{
				BuildPopupMenu();
				PopupMenu.Show(ContextControl);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}

			return base.OnContextClick(evt, view);
		}

		/// <summary>
		/// A double tree comes from either the template or the item data. It hides the header and
		/// shows inbound metadata on one side and outbound on the other. A single tree shows the
		/// item's display metadata, and the item data decides whether headers show.
		/// </summary>
		protected virtual void AssignMeta()
		{
			IsDoubleTree = Item.ActionTemplate.IsDoubleTree || Item.ItemData.IsDoubleTree();
			if (IsDoubleTree)
			{
				InboundMeta = Item.ItemData.GetInboundMeta();
				ShowHeader = false;
				OutboundMeta = Item.ItemData.GetOutboundMeta();
			}
			else
			{
				ShowHeader = Item.ItemData.ShowHeaders();
				OutboundMeta = Item.ItemData.GetDisplayMeta();
			}
		}

		/// <summary>
		/// Creates a DataflowLink between the two ports and adds it to the node's document, not to
		/// the node itself.
		/// </summary>
		protected override void CreateLink(GoPort portSource, GoPort portDestination)
		{
			var link = new DataflowLink();
			link.FromPort = portSource;
			link.ToPort = portDestination;
			Document.Add(link);
		}

		protected override void RemoveLink(GoLabeledLink link)
		{
			Document.Remove(link);
		}

		private bool IsTreeNewlyFilled(FlowDocumentItemAction oldValue, FlowDocumentItemAction newValue)
		{
			if (oldValue == null || newValue == null)
			{
				return false;
			}

			if (newValue.OutboundMeta != null && oldValue.OutboundMeta != null)
			{
				return this.IsMetaNewlyFilled(oldValue.OutboundMeta, newValue.OutboundMeta);
			}

			if (newValue.InboundMeta != null && oldValue.InboundMeta != null)
			{
				return this.IsMetaNewlyFilled(oldValue.InboundMeta, newValue.InboundMeta);
			}

			return false;
		}

		private bool IsMetaNewlyFilled(IMetaObject oldMetaObject, IMetaObject newMetaObject)
		{
			if (oldMetaObject == null || newMetaObject == null)
			{
				return false;
			}

			if (oldMetaObject.Referenced.Count == 0 && newMetaObject.Referenced.Count > 0)
			{
				return true;
			}
			if (oldMetaObject.Referenced.Count > 0 && newMetaObject.Referenced.Count > 0)
			{
				for (int index = 0; index < newMetaObject.Referenced.Count; index++)
				{
					if (index >= oldMetaObject.Referenced.Count)
					{
						return true;
					}
					if (this.IsMetaNewlyFilled(oldMetaObject.Referenced[index] as IMetaObject,
						newMetaObject.Referenced[index] as IMetaObject))
					{
						return true;
					}
				}
			}

			if (oldMetaObject.Children.Count == 0 && newMetaObject.Children.Count > 0)
			{
				return true;
			}

			if (oldMetaObject.Elements.Count == 0 && newMetaObject.Elements.Count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Does nothing until the header exists, since ShowCollapseButton can be set before
		/// CreateHeader has run.
		/// </summary>
		private void RefreshHeader()
		{
			if (this.Header == null)
			{
				return;
			}
			Header.ShowCollapseButton = this.ShowCollapseButton;
		}

		public bool ShowCollapseButton
		{
			get
			{
				return this._ShowCollapseButton;
			}
			set
			{
				this._ShowCollapseButton = value;
				this.RefreshHeader();
			}
		}

		/// <summary>
		/// Sets sorting on whichever trees exist, then refreshes with clearViewState true, so the
		/// trees are rebuilt in the new order from scratch.
		/// </summary>
		public override void Sort(bool sorted)
		{
			if (LeftTree != null)
			{
				LeftTree.IsSorted = sorted;
			}
			if (RightTree != null)
			{
				RightTree.IsSorted = sorted;
			}
			this.Refresh(clearViewState: true);
		}

		/// <summary>
		/// Saves the document's IsObserving flag and switches it off while the node rebuilds, so
		/// the many edits here are not reported as document changes. The finally block restores the
		/// saved value even if a step throws. Error text and status are updated there too, so the
		/// highlight stays current after a failure.
		/// </summary>
		public virtual void Refresh(bool clearViewState)
		{
			bool isObserving = false;
			if (Document != null)
			{
				isObserving = ((DiagramDocumentFlowBase)Document).IsObserving;
				((DiagramDocumentFlowBase)Document).IsObserving = false;
			}

			try
			{
				// Order matters: metadata before the trees so they show the right meta, and the
				// trees before the links, because links attach to tree ports.
				Text = Item.Name;
				AssignMeta();
				RefreshTree(clearViewState);
				ResetLinks();
				RightTree?.List?.LayoutChildren(null);
			}
			finally
			{
				SetAnyErrors();
				SetStatus();
				if (Document != null)
				{
					((DiagramDocumentFlowBase)Document).IsObserving = isObserving;
				}
			}
		}

		/// <summary>
		/// Skipped while Item is null. Colours and item data are applied before the base rebuild,
		/// so new tree nodes pick up current styling and data.
		/// </summary>
		public override void RefreshTree(bool resetViewState = false, bool requiresExpanding = false)
		{
			if (Item == null)
				return;
			DecorateMode();
			AssignItemData();
			base.RefreshTree(resetViewState, requiresExpanding);
		}

		/// <summary>
		/// Points each existing FlowTree at the same item data object as Item; the casts assume
		/// both trees are FlowTree instances, as CreateTree produces.
		/// </summary>
		protected virtual void AssignItemData()
		{
			if (LeftTree != null)
			{
				((FlowTree)LeftTree).ItemData = this.Item.ItemData;
			}
			if (RightTree != null)
			{
				((FlowTree)RightTree).ItemData = this.Item.ItemData;
			}
		}

		// new colors for headers and tree bodies
		protected virtual void DecorateMode()
        {
	        if (FlowColors.USE_NEW_COLORS)
	        {
				DecorateNewColors();
	        }
	        else
	        {
		        DecorateOldColors();
	        }
		}

		/// <summary>
		/// The header colour comes from the diagram skin entry for the template type, and Statement
		/// uses a fixed colour. Skipped items get a darker header, and the border is always one
		/// step darker than the final header colour.
		/// </summary>
		private void DecorateNewColors()
		{
			var colors = FlowColors.Instance;

			if (Header != null)
			{
				switch (Item.TemplateType)
				{
					case FlowActionTemplateType.Source:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSource"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.WorkflowAction:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderWorkflowAction"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.Destination:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDestination"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.SetTransformation:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSetTransformation"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.SingleTransformation:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSingleTransformation"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.Profile:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderProfile"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.Resource:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderResource"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					case FlowActionTemplateType.Statement:
						HeaderColor = Color.FromArgb(255, 255, 242, 171);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
					default:
						HeaderColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDefault"].BackgroundColor);
						NodeTypeImage.Image = IconManager.MissingIconImage;
						NodeIsDynamicImage.Image = IconManager.MissingIconImage;
						break;
				}

				if (Item.IsSkip)
				{
					HeaderColor = FlowColors.GenerateDarkerColor(HeaderColor);
				}
				HeaderBorderColor = FlowColors.GenerateDarkerColor(HeaderColor);
				RightTree.SelectionTextColor = colors.HeaderDefaultTextColor;
			}

			// Body colour precedence: a dynamic layout wins, then loop, detached, subflow-input
			// source, single processor, set processor, workflow task and default. The set
			// processor and default cases pick a dark variant under the dark theme.
			Color bodyColor;
			if (OuterBox != null)
			{
				this.NodeTypeImage.Visible = false;
				NodeIsDynamicImage.Visible = false;
				this.HideMappingPorts = false;
				this.ShowNewElement = true;
				// Sets the singleton icon and parameter-mode flag; its body colour is replaced by
				// whichever branch below runs next.
				if (Item.IsContextParameterOrSingleton)
				{
					this.SetNodeTopIcon(Localizable.Images.Singleton16);
					bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyContextOrSingleton"].BackgroundColor);
					this.ShowsOutputTreeInParameterMode = true;
				}

				var dynamicItemData = Item.ItemData as ISupportsDynamicLayout;

				if (dynamicItemData != null && dynamicItemData.IsDynamicLayout)
				{
					this.SetNodeTopSecondIcon(Localizable.Images.Dynamic16);
					bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDefault"].BackgroundColor);
				}
				else
				{
					if (Item.IsLoop)
					{
						this.SetNodeTopIcon(Localizable.Images.Loop16);
						bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyLoop"].BackgroundColor);
						this.ShowsOutputTreeInParameterMode = true;
					}
					else if (Item.IsDetached)
					{
						this.SetNodeTopIcon(Localizable.Images.Detached16);
						bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDetached"].BackgroundColor);
						this.ShowNewElement = false;
						this.HideMappingPorts = true;
					}
					else if (Item.IsSource && Item.IsSubflowInputAction)
					{
						this.SetNodeTopIcon(Localizable.Images.SubflowInput16);
						bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySource"].BackgroundColor);
					}
					else if (Item.IsSingleProcessor)
					{
						bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySingleProcessor"].BackgroundColor);
					}
					else if (Item.IsSetProcessor)
					{
						if ((Selmerel.WindowsControls.BaseColorSchemeFactory.VisualTheme) == VisualThemes.DarkMode)
							bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySetProcessorDark"].BackgroundColor);
						else
							bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySetProcessor"].BackgroundColor);
					}
					else if (Item.IsWorkflowTask)
					{
						bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyWorkflowTask"].BackgroundColor);
					}
					else
					{
						if ((Selmerel.WindowsControls.BaseColorSchemeFactory.VisualTheme) == VisualThemes.DarkMode)
							bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDefaultDark"].BackgroundColor);
						else
							bodyColor = FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDefault"].BackgroundColor);

						this.ShowsOutputTreeInParameterMode = false;
					}
				}

				OuterBox.FillSimpleGradient(bodyColor, bodyColor, 32);
				OuterBox.PenColor = bodyColor;

				OuterBoxShadow.FillSimpleGradient(BaseColorSchemeFactory.current.ShadowColor, BaseColorSchemeFactory.current.ShadowColor, 32);
				OuterBoxShadow.PenColor = BaseColorSchemeFactory.current.ShadowColor;

				LeftPanel.PenColor = bodyColor;
				RightPanel.PenColor = bodyColor;

				// A shared item overlays a shortcut badge on the current image and restyles the
				// header label, then returns, so the template image, RefreshHeaderRendering and
				// the normal tooltip are not applied.
				if (Item.IsSharedItem)
				{
					var manipulator = new ImageManipulator(Image);
					Image = manipulator.SuperImposeImage(IconManager.GetImage(Localizable.Images.Shortcut10), ImagePosition.BottomRight);
					Header.Label.TextColor = colors.HeaderSharedTextColor;
					Header.Label.Italic = true;
					Header.ToolTipText = $"{Header.Text} (Shared {TaskTemplate.Description})";
					return;
				}

				Image = TaskTemplate.Image;
				Header.RefreshHeaderRendering();
				Header.ToolTipText = GetToolTipForHeader();
			}
		}

		protected virtual string GetToolTipForHeader()
		{
			var toolTip = Header.Text + $"({TaskTemplate.Description})";
			return toolTip;
		}

		private void SetNodeTopIcon(string icon)
		{
			this.NodeTypeImage.Visible = true;
			NodeTypeImage.Image = IconManager.GetImage(icon);
		}

		private void SetNodeTopSecondIcon(string icon)
		{
			this.NodeIsDynamicImage.Visible = true;
			NodeIsDynamicImage.Image = IconManager.GetImage(icon);
		}

		/// <summary>
		/// Legacy palette with fixed fills and no header styling; loop is tested before
		/// subflow-input and detached, and the default branch also clears
		/// ShowsOutputTreeInParameterMode.
		/// </summary>
		private void DecorateOldColors()
		{
			if (OuterBox != null)
			{
				this.HideMappingPorts = false;
				if (Item.IsContextParameterOrSingleton)
				{
					OuterBox.FillSimpleGradient(Color.FromArgb(253, 254, 225));
					ShowsOutputTreeInParameterMode = true;
				}
				else if (Item.IsLoop)
				{
					OuterBox.FillSimpleGradient(Color.MediumPurple);
					ShowsOutputTreeInParameterMode = true;
				}
				else if (Item.IsSource && Item.IsSubflowInputAction)
				{
					OuterBox.FillSimpleGradient(Color.LightGray);
				}
				else if (Item.IsDetached)
				{
					OuterBox.FillSimpleGradient(Color.LightCyan);
					this.ShowNewElement = false;
					this.HideMappingPorts = true;
				}
				else if (Item.IsSingleProcessor)
				{
					OuterBox.FillSimpleGradient(Color.FromArgb(243, 243, 233));
				}
				else
				{
					OuterBox.FillSimpleGradient(Color.White);
					ShowsOutputTreeInParameterMode = false;
				}

				if (Item.IsSharedItem)
				{
					var manipulator = new ImageManipulator(Image);
					Image = manipulator.SuperImposeImage(IconManager.GetImage(Localizable.Images.Shortcut10), ImagePosition.BottomRight);
					Header.Label.TextColor = Color.Gray;
					Header.Label.Italic = true;
					Header.ToolTipText = $"{Header.Text}(Shared {TaskTemplate.Description})";
					return;
				}

				Image = TaskTemplate.Image;
				Header.RefreshHeaderRendering();
				Header.ToolTipText = Header.Text + '(' + TaskTemplate.Description + ')';
			}
		}

		/// <summary>
		/// Links are rebuilt from the flow document's map model, found by the action's name, rather
		/// than kept on the diagram, so the model is the single source of link state.
		/// </summary>
		private void ResetLinks()
		{
			if (Document == null)
			{
				return;
			}

			DropCurrentLinks();
			var links = ((DiagramDocumentFlowBase)Document).FlowDocument.Maps.GetAllForAction(Item.Name);
			foreach (var link in links)
			{
				((DiagramDocumentFlowBase)Document).AddToDiagram(link);
			}
		}

		/// <summary>
		/// Removes links from every tree port and from both collapsed header ports, so nothing
		/// duplicates when ResetLinks re-adds them. This assumes Header is not null.
		/// </summary>
		private void DropCurrentLinks()
		{
			DropCurrentLinks(LeftTree);
			DropLinks(Header.CollapsedIncomingPort.Links);

			DropCurrentLinks(RightTree);
			DropLinks(Header.CollapsedOutgoingPort.Links);
		}

		/// <summary>
		/// Copies the links into a list first, so removing them from the document does not change
		/// the collection being walked.
		/// </summary>
		private void DropLinks(IEnumerable collection)
		{
			List<GoObject> objects = new List<GoObject>();
			foreach (GoObject obj in collection)
			{
				objects.Add(obj);
			}

			foreach (GoObject obj in objects)
			{
				Document.Remove(obj);
			}
		}

		private void DropCurrentLinks(GoTree goTree)
		{
			if (goTree == null)
			{
				return;
			}

			DropLinks(goTree.List.AllLinks);
		}

		/// <summary>
		/// The error text set by SetAnyErrors drives IsInError, so SetAnyErrors must run first. An
		/// error sets a red highlight, a tooltip and the status image; no error clears all three
		/// with Color.Empty and a null tooltip.
		/// </summary>
		private void SetStatus()
		{
			var message = GetErrorMessage();
			this.IsInError = !string.IsNullOrEmpty(message);
			if (IsInError)
			{
				ToolTipText = message;
				Highlight(Color.Red);
				if (StatusImage != null)
					StatusImage.Visible = true;

				return;
			}

			ToolTipText = null;
			Highlight(Color.Empty);
			if (StatusImage != null)
				StatusImage.Visible = false;
		}

		/// <summary>
		/// Assumes ErrorInfo is present, which holds when the node is in error through
		/// SetAnyErrors.
		/// </summary>
		protected override void PopUpMessage()
		{
			InfoBox.ShowError(this.Item.ItemData.ErrorInfo.BuildException());
		}

		private string GetErrorMessage()
		{
			return ErrorMessage;
		}

		/// <summary>
		/// Monitoring view: Unknown colours the header blue and Completed green, and any other
		/// status turns it red. A red header also copies the error message to the node and header
		/// tooltips when one is given.
		/// </summary>
		internal virtual void Refresh(TaskMonitoringInfo taskInfo)
		{
			this.ToolTipText = null;
			if (taskInfo.Status == JobStatus.Unknown)
			{
				HeaderColor = Color.Blue;
				return;
			}

			if (taskInfo.Status == JobStatus.Completed)
			{
				HeaderColor = Color.Green;
				return;
			}

			HeaderColor = Color.Red;
			if (taskInfo.ErrorInfo != null)
			{
				ToolTipText = Header.ToolTipText = taskInfo.ErrorInfo.Message;
			}
		}

		public override string GetToolTip(GoView view)
		{
			return ToolTipText;
		}

		/// <summary>
		/// ShowsOutputTreeInParameterMode follows IsSingleton only while an item is bound. The
		/// layout reruns so the parameter tree appears or disappears at once.
		/// </summary>
		internal void ShowParameters(bool show)
		{
			this.AttachParameterTree = show;
			if (this.Item != null)
			{
				this.ShowsOutputTreeInParameterMode = this.Item.IsSingleton;
			}
			LayoutChildren(null);
		}

		/// <summary>
		/// Setting true locks the node against editing and deletion; setting false does not restore
		/// either flag.
		/// </summary>
		public bool MonitorMode {
			get { return _MonitorMode;}
			set
			{
				_MonitorMode = value;
				if (value)
				{
					Editable = false;
					Deletable = false;
				}
			}
		}

		private bool _MonitorMode;
		private FlowDocumentItemAction _Item;
		private bool _ShowCollapseButton = true;

		/// <summary>
		/// Casts each tree's List to GoTreeTopNode before collapsing its sub-nodes.
		/// </summary>
		internal void CollapseTreeSubnodes()
		{
			if (LeftTree != null)
			{
				((GoTreeTopNode)LeftTree.List).CollapseSubNodes();
			}

			if (RightTree != null)
			{
				((GoTreeTopNode)RightTree.List).CollapseSubNodes();
			}
		}

		private void BuildPopupMenu()
		{
			List<ICommand> commands = GetContextSpecificCommands();
			BuildPopupMenu(commands);
		}

		/// <summary>
		/// Walks the command tree recursively and gives every DataFlowCommandBase, at any depth,
		/// this node's item data. Null entries are skipped here but still passed to the builder.
		/// Nested calls also build a menu, but the outermost call assigns PopupMenu last, so the
		/// full top-level list is what gets shown.
		/// </summary>
		private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
		{
			foreach (var command in contextSpecificCommands.Where(command => command != null))
			{
				if (command is DataFlowCommandBase)
				{
					((DataFlowCommandBase)command).ItemData = ItemData;
				}

				BuildPopupMenu(command.SubCommands);
			}

			var builder = new DiagramToolbarBuilder();
			PopupMenu = builder.BuildPopupMenu(contextSpecificCommands);
		}

		/// <summary>
		/// Properties and rename always come first, outside the try. If a later group throws, the
		/// exception is swallowed and the menu keeps whatever commands were added before it.
		/// </summary>
		public virtual List<ICommand> GetContextSpecificCommands()
		{
			var commands = new List<ICommand>();
			AddActionPropertiesCommands(commands);
			try
			{
				AddPreviewAndProfileCommands(commands);
				AddVisualPropertiesCommands(commands);
				commands.Add(new FlowCommandShowActionLineage());
				if (!Item.IsDetached)
				{
					commands.Add(new FlowCommandRemoveAction());
				}

				AddSharedActionCommands(commands);
				AddFileCommands(commands);
				AddDatabaseCommands(commands);
				AddTemplateContextCommands(commands);
				AddGenerateXsdCommand(commands);
				AddPushdownCommands(commands);
				AddHelpCommands(commands);
				AddWorkflowCommand(commands);
				AddAlignCommands(commands);
			}

			catch
			{
				// ignored
			}
			return commands;
		}

		/// <summary>
		/// Adds the do-not-pushdown marker only when the license package includes the Pushdown item
		/// and the document is a dataflow.
		/// </summary>
		private void AddPushdownCommands(List<ICommand> commands)
		{
			var currentPackage = JaldaLinContext.LicenseManager.CurrentPackage;
			if (!currentPackage.IsItemLicensed("Pushdown"))
			{
				return;
			}

			var isDataflow = FlowDocument is DataflowDocument;
			if (isDataflow)
			{
				commands.AddRange(new ICommand[] { new FlowCommandMarkDoNotPushdown() });
			}
		}

		/// <summary>
		/// Skip and run-control commands are offered only for workflow action templates.
		/// </summary>
		private void AddWorkflowCommand(List<ICommand> commands)
		{
			if (TaskTemplate.TemplateType == FlowActionTemplateType.WorkflowAction)
			{
				commands.AddRange(new ICommand[]
				{
					
					new FlowCommandMarkSkip(),
					new WorkflowCommandStartAtAction(),
					new WorkflowCommandRunUpto(),
                    new WorkflowCommandRunThisAction()
                });
			}
		}

		/// <summary>
		/// A null entry before Help acts as a group break; the other builders follow the same
		/// pattern.
		/// </summary>
		private static void AddHelpCommands(List<ICommand> commands)
		{
			commands.Add(null);
			commands.Add(new FlowCommandHelp());
		}

		/// <summary>
		/// The XSD generator is offered only for dataflow documents whose action has outbound
		/// metadata and item data that does not support schema editing itself.
		/// </summary>
		private void AddGenerateXsdCommand(List<ICommand> commands)
		{
			if (Action.OutboundMeta != null && !(Action.ItemData is ISupportsEditXsd) && FlowDocument is DataflowDocument)
			{
				commands.Add(null);
				commands.Add(new FlowCommandGenerateXsd());
			}
		}

		/// <summary>
		/// Document-specific template commands are kept only if IsApplicable accepts this flow
		/// document, and others are always kept. The leading null is added only when at least one
		/// command survives, so no empty group appears.
		/// </summary>
		private void AddTemplateContextCommands(List<ICommand> commands)
		{
			if (TaskTemplate is IProvidesContextCommand)
			{
				List<ICommand> templateCommands = (TaskTemplate as IProvidesContextCommand).ContextCommandTypes;
				List<ICommand> applicableCommands = new List<ICommand>();
				foreach (ICommand command in templateCommands)
				{
					if (command is ICommandDocumentSpecific)
					{
						if ((command as ICommandDocumentSpecific).IsApplicable(FlowDocument))
						{
							applicableCommands.Add(command);
						}
					}
					else
					{
						applicableCommands.Add(command);
					}
				}

				if (applicableCommands.Count > 0)
				{
					commands.Add(null);
				}

				commands.AddRange(applicableCommands.ToArray());
			}
		}

		/// <summary>
		/// When the document allows shared actions and IsSharedActionLicensed() returns true, a
		/// shared item gets the change-shared command in place of the properties command; every
		/// other case gets the properties command.
		/// </summary>
		protected void AddActionPropertiesCommands(List<ICommand> commands)
		{
			bool allowsSharedActions = FlowDocument.AllowsSharedActions;
			if (allowsSharedActions && IsSharedActionLicensed())
			{
				if (ItemData.IsShared)
				{
					commands.Add(new FlowCommandChangeSharedAction());
				}
				else
				{
					commands.Add(new FlowCommandActionProperties());
				}
			}
			else
			{
				commands.Add(new FlowCommandActionProperties());
			}

			commands.Add(new FlowCommandRenameNode());
			commands.Add(null);
		}

		/// <summary>
		/// Collapse-all is tied to preview support, and the sort command to AllowSorting; the
		/// expand submenu is always added.
		/// </summary>
		private void AddVisualPropertiesCommands(List<ICommand> commands)
		{
			commands.Add(null);
			if (FlowDocument.SupportsPreview(Action))
			{
				commands.Add(new FlowCommandCollapseAllTreeNodes());
			}

			AddExpandCommands(commands);
			if (AllowSorting)
			{
				commands.Add(new FlowCommandSort());
			}
		}

		private void AddFileCommands(List<ICommand> commands)
		{
			if (ItemData is ISupportsEditFile)
			{
				commands.Add(null);
				commands.Add(new FlowCommandEditFile(((ISupportsEditFile)ItemData).FilePath));
			}

			if (ItemData is ISupportsEditXsd)
			{
				commands.Add(new FlowCommandEditSchema());
			}
		}

		/// <summary>
		/// The null break is added even when the method returns early for detached or
		/// non-previewable actions. Quick profile needs outbound metadata and is withheld from
		/// single transformations.
		/// </summary>
		private void AddPreviewAndProfileCommands(List<ICommand> commands)
		{
			commands.Add(null);
			if (Action.IsDetached || !FlowDocument.SupportsPreview(Action))
			{
				return;
			}

			if (Action.OutboundMeta != null)
			{
				commands.Add(new FlowCommandPreview());
			}

			if (Action.InboundMeta != null && Action.CanPreviewInbound)
			{
				commands.Add(new FlowCommandPreviewInput());
			}

			if (Action.ItemData is IGeneratesLayout)
			{
				commands.Add(new FLowCommandPreviewGenerateLayout());
			}

			if (Action.OutboundMeta != null && Action.TemplateType != FlowActionTemplateType.SingleTransformation)
			{
				commands.Add(new FlowCommandQuickProfile());
			}
		}

		private static bool IsSharedActionLicensed()
		{
			return !JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSharedAction");
		}

		private void AddSharedActionCommands(List<ICommand> commands)
		{
			if (IsSharedActionLicensed())
			{
				return;
			}

			if (FlowDocument.AllowsSharedActions)
			{
				commands.Add(null);
				if (ItemData.IsShared)
				{
					commands.Add(new FlowCommandChangeActionToLocal());
					commands.Add(new FlowCommandEditSharedActionFile());
				}
				else
				{
					commands.Add(new FlowCommandSaveAsSharedAction());
				}
			}
		}

		/// <summary>
		/// Builds an Align parent whose SubCommands hold the four edge alignments.
		/// </summary>
		protected void AddAlignCommands(List<ICommand> commands)
		{
			var parent = new FlowCommandAlign();
			commands.Add(parent);
			parent.SubCommands.Add(new FlowCommandAlignLeft());
			parent.SubCommands.Add(new FlowCommandAlignTop());
			parent.SubCommands.Add(new FlowCommandAlignRight());
			parent.SubCommands.Add(new FlowCommandAlignBottom());
		}

		protected void AddExpandCommands(List<ICommand> commands)
		{
			var parent = new FlowCommandAutoExpandMenu();
			commands.Add(parent);
			parent.SubCommands.Add(new FlowCommandAutoExpandNode());
			parent.SubCommands.Add(new FlowCommandAutoExpandNodeScreen());
		}

		/// <summary>
		/// Table-capable item data gets a database submenu and a rename-to-table command. Item data
		/// with database info also gets a query window command, and gets the DB browser command
		/// only when the submenu didn't already provide it.
		/// </summary>
		protected void AddDatabaseCommands(List<ICommand> commands)
		{
			if (ItemData is ISupportsViewTableDataAndSchema)
			{
				commands.Add(null);
				var parent = new FlowCommandDatabaseTable();
				commands.Add(parent);

				parent.SubCommands.Add(new FlowCommandShowTableInDbBrowser());
				parent.SubCommands.Add(new FlowCommandViewTable());
				parent.SubCommands.Add(new FlowCommandViewSchema());
				parent.SubCommands.Add(new FlowCommandCreateTable());
				parent.SubCommands.Add(new FlowCommandTruncateTable());

				commands.Add(null);
				commands.Add(new FlowCommandRenameToMatchTableName());
			}

			if (ItemData is IHasDbInfo)
			{
				commands.Add(new FlowCommandOpenQueryWindow());
				if (!(ItemData is ISupportsViewTableDataAndSchema))
				{
					commands.Add(new FlowCommandShowTableInDbBrowser());
				}
			}
		}

		protected void AddWriteCommands(List<ICommand> commands)
		{ }
	}
}
