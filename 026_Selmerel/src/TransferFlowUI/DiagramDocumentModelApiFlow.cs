/*
 * Diagram model for API flows, built on the dataflow model. It resolves its own background colour,
 * marks each added action node as an API node, and creates nodes through RtDataflowShapeFactory.
 */
using Selmerel.BaseControls.IDE.Diagram;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE.WPF;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using static Selmerel.TransferControls.Assest;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Diagram = Northwoods.GoXam.Diagram;

namespace Selmerel.TransferFlowUI
{
    class DiagramDocumentModelApiFlow : DiagramDocumentModelDataflow
    {
        public DiagramDocumentModelApiFlow(Northwoods.GoXam.Diagram diagram) : base(diagram)
        {
        }

        /// <summary>
        /// The component must be a DiagramControl; any other type fails the cast. The base diagram
        /// comes from its myDiagram.
        /// </summary>
        public DiagramDocumentModelApiFlow(IDiagramViewComponent diagramViewComponent)
            : this(((DiagramControl)diagramViewComponent).myDiagram)
        {
            DiagramViewComponent = diagramViewComponent;
        }

        public override void SetDiagramColor()
        {
            if (IsViewUnavailable) return;
            
            // The old-colour path keeps this same RGB(255, 255, 245) value.
            var newBackColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 245));
            if (!FlowColors.USE_NEW_COLORS)
            {
                newBackColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 245));
            }
            else
            {
                // A saved int is looked up under "API FlowUserBackground" plus the scheme type. If
                // found it is converted with ColorHelper.IntToColor; otherwise the skin's
                // "RestAPIFlow" canvas colour is used.
                var userBackgroundColor = $"API FlowUserBackground" + $"{IdeForm.VisualColorSchemaType}";
                object color = JaldaLinContext.UserContext.RetrieveAndDeserialize(userBackgroundColor, typeof(int));
                if (color != null)
                    newBackColor = new SolidColorBrush(ColorHelper.IntToColor((int)color));
                else
                    newBackColor = new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["RestAPIFlow"].BackgroundColor));
            }
            // The chosen colour is passed through CanvasColorHelper under the name "API Flow", and
            // the result becomes the paper colour.
            DiagramViewComponent.PaperColor = new CanvasColorHelper().SetColorsToDocument("API Flow", newBackColor.Color);
        }

        public override void RefreshDiagram(bool needsLayoutRefresh = false)
        {
            if (IsViewUnavailable) return;
            
            SetDiagramColor();
            // RefreshBaseDiagram skips the dataflow colour step, so only the API colour is
            // applied.
            RefreshBaseDiagram();
        }
        protected override void AddActionNode(BaseNodeData nodeData)
        {
            // Anchor mode is on only when DefaultView is a DiagramViewRtFlowWpf in Anchor map
            // mode. Any other view gives false. Both flags are set before the base class adds the
            // node.
            nodeData.IsAnchorModeOn = (DefaultView as DiagramViewRtFlowWpf)?.ControlMapType == ControlMapType.Anchor;
            nodeData.IsApiNode = true;
            base.AddActionNode(nodeData);
        }
        /// <summary>
        /// DefaultView must be a DiagramViewFlowBaseWpf for the factory cast.
        /// </summary>
        protected override BaseNodeData CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false)
        {
            // For creating Api custom nodes
            return new RtDataflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(template, nodeName, isShared);
        }
        public override BaseNodeData CreateNode(FlowDocumentItemAction action, bool isShared = false)
        {
            // For custom nodes from library
            return new RtDataflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(action, isShared);
        }
    }
}
