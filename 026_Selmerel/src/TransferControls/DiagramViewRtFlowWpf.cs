/*
 * Specializes the dataflow view for API flow documents, adding an anchor mode in which drawing a
 * link onto an API node creates an ObjectToObjectCurrentLevelOnly map instead of a normal link.
 * The ControlMapType property switches between moving and linking and updates the cursor, and a
 * click on the background leaves anchor mode. OnFlowLinkCreated tries a top-to-top anchor map
 * first, then a mid-to-top map from a tree item, and otherwise passes the link to the base view
 * with AIMappingEnabled cleared during that call. RDataflowToolbarBuilder fills the API flow
 * toolbar with zoom controls and diagram commands.
 */
using Selmerel.Transfer;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.TransferFlowUI;
using System.Windows.Input;
using Selmerel.Core;



namespace Selmerel.TransferControls
{
    public class DiagramViewRtFlowWpf : DiagramViewDataflowWpf
    {
        /// <summary>
        /// Backs ControlMapType; the constructor sets it straight to None, so the property's cursor
        /// and refresh side effects do not run there.
        /// </summary>
        private Assest.ControlMapType _ControlMapType;

        public DiagramViewRtFlowWpf()
        {
            _ControlMapType = Assest.ControlMapType.None;

            // Reads the same key that the setter writes.
            if (JaldaLinContext.UserContext.ContainsDefault("OrthogonalLinksDefault"))
            {
                UseOrthogonalLinks = bool.Parse(JaldaLinContext.UserContext["OrthogonalLinksDefault"].Value);
            }
            // Lets a click on empty background end anchor mode.
            BackgroundSingleClicked += DiagramViewRtFlow_BackgroundSingleClicked;
        }
        
        protected override void OnCreateDiagramDocument()
        {
            DiagramDocument = new DiagramDocumentModelApiFlow(DiagramViewComponent);
        }

        public Assest.ControlMapType ControlMapType
        {
            get
            {
                return _ControlMapType;
            }
            set
            {
                _ControlMapType = value;
                // None enables moving and disables linking; Anchor does the reverse, so node drags
                // start links only in anchor mode.
                AllowMove = value == Assest.ControlMapType.None;
                AllowLink = !AllowMove;
                ChangeCursor();
                DiagramDocument.RefreshDiagram(false);
            }
        }

        public override bool UseOrthogonalLinks
        {
            get
            {
                return base.UseOrthogonalLinks;
            }
            set
            {
                // Same storage as the base setter, but through JaldaLinContext.UserContext rather
                // than the Client's user context.
                base.UseOrthogonalLinks = value;
                if (!JaldaLinContext.UserContext.ContainsDefault("OrthogonalLinksDefault"))
                {
                    JaldaLinContext.UserContext.AddDefault(new NextTimeDefault("OrthogonalLinksDefault", value.ToString()));
                    return;
                }
                JaldaLinContext.UserContext["OrthogonalLinksDefault"].Value = value.ToString();
            }
        }

        private void ChangeCursor()
        {
            Cursor cursor;

            // None gives the arrow cursor and Anchor gives the anchor-map cursor from IconManager;
            // any other value keeps the current DefaultCursor.
            switch (ControlMapType)
            {
                case Assest.ControlMapType.None:
                    cursor = Cursors.Arrow;
                    break;
                case Assest.ControlMapType.Anchor:
                    cursor = IconManager.GetCursor(Localization.Localizable.Images.AnchorMapSwitch);
                    break;
                default:
                    cursor = DefaultCursor;
                    break;
            }

            DefaultCursor = cursor;
        }

        private void DiagramViewRtFlow_BackgroundSingleClicked(object sender, EventArgs e)
        {
            // Only anchor mode is reset; a click in None mode changes nothing.
            if (ControlMapType == Assest.ControlMapType.Anchor)
            {
                ControlMapType = Assest.ControlMapType.None;
            }
        }

        /// <summary>
        /// Maps the source node item to the target node item by name, at the current level only,
        /// unless the two items' meta usages rule the map out.
        /// </summary>
        private async Task TopToTopAnchorMap(IFlowNode from, IFlowNode to)
        {
            var fromMetaUsage = from.Item.ItemData.GetMetaUsage(from.Item.Name);
            var toMetaUsage = to.Item.ItemData.GetMetaUsage(to.Item.Name);

            if (CannotAnchorMap(fromMetaUsage, toMetaUsage))
            {
                return;
            }

            var itemMap = new FlowDocumentItemMap(from.Item.Name, to.Item.Name, MapType.ObjectToObjectCurrentLevelOnly);
            await DiagramDocument.FlowDocument.AddMap(itemMap);
        }

        /// <summary>
        /// Blocks the map when the source usage is Query or Response, or the target usage is Query
        /// or Request; for example Request to Response is allowed, while Response to anything is
        /// blocked.
        /// </summary>
        private static bool CannotAnchorMap(MetaUsage usage, MetaUsage tousage)
        {
            return usage == MetaUsage.Query || usage == MetaUsage.Response || tousage == MetaUsage.Query || tousage == MetaUsage.Request;
        }
        /// <summary>
        /// Anchor handling applies only when the link ends on a node control whose data is
        /// ApiNodeData; any other link goes straight to the base handling.
        /// </summary>
        protected override async Task OnFlowLinkCreated(IDiagramLink goLink)
        {
            if (goLink.ToNode is BaseNodeControl toNode && toNode.Data is ApiNodeData)
            {
                try
                {
                    // A source that is a whole node takes the top-to-top path and returns even
                    // when CannotAnchorMap stops the map, so the base handling never sees that
                    // link.
                    if (goLink.FromNode is IFlowNode fromNode)
                    {
                        await TopToTopAnchorMap(fromNode, toNode);
                        return;
                    }

                    // When the mid-to-top map does not apply or an exception is swallowed, control
                    // falls through to the base handling below.
                    if (await MidToTopAnchorMap(goLink, toNode))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The drawn link is unlinked in every case where the target is an API node,
                    // including the cases that fall through to the base handling.
                    goLink.Unlink();
                }
            }

            // AIMappingEnabled is cleared only for the base call and restored to its earlier value
            // after that call returns.
            bool oldAIMappingEnabledValue = AIMappingEnabled;
            AIMappingEnabled = false;
            await base.OnFlowLinkCreated(goLink);
            AIMappingEnabled = oldAIMappingEnabledValue;
        }
        /// <summary>
        /// Returns true only when a map was added, which needs a tree item inside an API node that
        /// has outbound meta and whose path, after validation against that meta, ends on a node
        /// with no element.
        /// </summary>
        private async Task<bool> MidToTopAnchorMap(IDiagramLink goLink, IFlowNode to)
        {
            if (goLink.FromNode is IFlowTreeNode fromNode
                && fromNode.TopLevelObject is BaseNodeControl nodeControl
                && nodeControl.Data.IsApiNode
                && nodeControl.Item.OutboundMeta != null)
            {
                var objectPath = fromNode.Tree.GetObjectPath(fromNode);
                // The tree path string is wrapped in ObjectPath so it can be checked against the
                // outbound meta, and the same string becomes the map's start.
                var path = new ObjectPath(objectPath);
                path.Validate(nodeControl.Item.OutboundMeta);
                if (path.LastNode.Element != null)
                {
                    return false;
                }

                var itemMap = new FlowDocumentItemMap(objectPath, to.Item.Name, MapType.ObjectToObjectCurrentLevelOnly);

                // The link is removed before the map is added; the caller's finally then unlinks
                // it as well.
                DiagramDocument.Remove(goLink);
                await DiagramDocument.FlowDocument.AddMap(itemMap);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whole-node links are only unlinked here, so this view never adds FullMap links.
        /// </summary>
        protected override void AddLink(IDiagramLink goLink, IFlowNode fromNode, IFlowNode toNode)
        {
            goLink.Unlink();
        }

        void DiagramViewDataflow_FlowDocumentReplaced(object sender, EventArgs e)
        {
            FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
        }

        void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
        {
            RaiseUndoRedoUpdatedEvent();
        }

        protected override void OnLoad(object sender, RoutedEventArgs e)
        {
            // calling base class functionality
            base.OnLoad(sender, e);
        }
    }

    /// <summary>
    /// Supplies the API flow toolbar: the "Api Flow" popup category, a localized popup text, and a
    /// fixed list of command links.
    /// </summary>
    public class RDataflowToolbarBuilder: DiagramToolbarBuilder
    {
		protected override string PopupCategory => "Api Flow";

		protected override string PopupText => Localizable.Strings.ApiFlow;
        public override void BuildToolbar(Selmerel.UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
        {
            // Existing command links are cleared first, so rebuilding the toolbar does not
            // duplicate them.
            if (toolBar != null)
			{
				toolBar.CommandLinks?.Clear	();
			}
            BuildApiFlowToolbar(toolBar, diagram);
        }

        private void BuildApiFlowToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
        {
            ISelmerelBarManager barManager = BaseControlFactory.CreateBarManager();
            AddClickCommands(toolBar, diagram, barManager);
            // A new bar manager is created on each build, passed to the command links that take
            // one, and then set on the toolbar.
            toolBar.BarManager = barManager;
        }

        private void AddClickCommands(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram, ISelmerelBarManager barManager)
        {
            var toolBarCommandLinks = toolBar.CommandLinks;

            #region ZoomSlider
            // The label and the zoom combo box are added first, so they come before the diagram
            // commands in the command-link list.
            ToolBarLabelCommand zoomInLabel = new ToolBarLabelCommand("Diagram", "ZoomLabel", Localizable.Menu.Zoom, -1);
            toolBarCommandLinks.Add(zoomInLabel.CreateCommandLink());

            toolBarCommandLinks.Add(new DiagramCommandZoomCustom().ComboBox.CreateCommandLink());
            #endregion

            #region DiagramCommands
			AddLink(toolBarCommandLinks, typeof(DiagramCommandAutoLayout), barManager, diagram);
            AddLink(toolBarCommandLinks, typeof(FlowCommandDiagramAutoFitAll), barManager);
			AddLink(toolBarCommandLinks, typeof(DiagramCommandExpandAll), barManager, diagram);
            AddLink(toolBarCommandLinks, typeof(DiagramCommandCollapseAll), barManager, diagram);
			AddLink(toolBarCommandLinks, typeof(FlowCommandUseOrthogonalLinks), barManager);
			AddLink(toolBarCommandLinks, typeof(FlowCommandDiagramShowMessages), barManager: barManager);
			AddLink(toolBarCommandLinks, typeof(FlowCommandDiagramSafeMode), checkStyle: true);
			AddLink(toolBarCommandLinks, typeof(ApiFlowCommandAddAnchor), barManager: barManager);		
			AddLink(toolBarCommandLinks, typeof(DeployAPIFlow), barManager: barManager);
			AddLink(toolBarCommandLinks, typeof(GenerateTestFlowCommand), barManager: barManager);
            AddLink(toolBarCommandLinks, typeof(EnableCatalogApiCommand), barManager: barManager);
            #endregion DiagramCommands

        }
    }
}
