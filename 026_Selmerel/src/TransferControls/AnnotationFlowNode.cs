/*
 * AnnotationFlowNode is a flow node that shows an editable comment instead of a normal header,
 * with ports, tree, expanding and the collapse button turned off. Its AnnotationHeaderNode title
 * label shows ItemData.Comment on each Refresh. Setting ContainerBounds stores one size as both
 * the expanded and collapsed size, then lays out children and raises the size-changed event.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;
using System.Drawing;
using static Northwoods.Go.GoObject;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This node handles Annotation display, with a textobject in place of the header
    /// </summary>
    internal class AnnotationFlowNode : DataflowNode
    {
        public AnnotationFlowNode(IFlowActionTemplate taskTemplate, string name) : base(taskTemplate, name)
        {
            MaximumCollapsedSize = new SizeF(1000, 1000);
            Image = taskTemplate.Image;
            ShowTree = false;
            AllowExpand = false;
            ShowCollapseButton = false;
        }

        public AnnotationFlowNode(FlowDocumentItemAction action) : base(action)
        {
        }

        protected override HeaderNodeBase CreateHeader()
        {
            return new AnnotationHeaderNode();
        }

        /// <summary>
        /// The setter ignores every assignment, so the visible text is only what Refresh copies
        /// from ItemData.Comment.
        /// </summary>
        public override string Text { get => base.Text;
            set
            { }
        }

        public override void Refresh(bool clearViewState)
        {
            base.Refresh(clearViewState);
            // When the header does not exist yet, the comment is not copied.
            if (Header != null)
            {
                Header.Text = ItemData.Comment;
            }
        }

        /// <summary>
        /// Left empty so the base class does not change port visibility for annotations.
        /// </summary>
        protected override void RefreshLinkPortVisibility()
        {  }

        protected override string GetToolTipForHeader()
        {
            // Example: comment "Load step" with template description "Copy" gives "Load
            // step(Copy)".
            return $"{ItemData.Comment}({TaskTemplate.Description})";
        }

        protected override void SetOuterBoxBounds()
        {
            // The outer box and the header both take the full container bounds, so the text area
            // covers the whole node.
            OuterBox.Bounds = ContainerBounds;
            Header.VisibleBounds = ContainerBounds;
        }

        public override RectangleF ContainerBounds
        {
            get
            {
                return new RectangleF(Bounds.Location, ExpandedContainerSize);
            }
            set
            {
                Location = value.Location;
                // force the height of the node to be textbox height if none is set
                var size = new SizeF();
                // The height comes from value: when it has none, the default annotation height is used.
                if (value.Height <= 0)
                {
                    size.Height = AnnotationNodeSize.Height;
                }
                else
                {
                    size.Height = value.Height;
                }

                // force the width of the node to be that of the textbox, if none set
                if (value.Width <= 0)
                {
                    size.Width = AnnotationNodeSize.Width;
                }
                else
                {
                    size.Width = value.Width;
                }
                // Both states get the same size, so collapsing does not resize the node.
                ExpandedContainerSize = size;
                CollapsedContainerSize = size;
                // Children are laid out after the size change so the header follows the new
                // bounds, and only then are listeners told.
                LayoutChildren(null);
                RaiseSizeChanged();
            }

        }
    }

    /// <summary>
    /// Annotation header with no image, collapse button or ports, whose multiline, wrapping,
    /// editable title label is the whole visible content.
    /// </summary>
    internal class AnnotationHeaderNode : HeaderNodeBase
    {
        public override void Initialize()
        {
            ShowCollapseButton = false;
            ShowIncomingPorts = ShowOutgoingPorts = false;
            base.Initialize();
            // enable multiline editing
            TitleLabel.Multiline = true;
        }
        protected override void SetTextProperties(GoText textObj)
        {
            textObj.Font = new Font("Arial", 10f, FontStyle.Bold);
            textObj.EditableWhenSelected = true;
            textObj.Editable = true;
            textObj.Italic = false;
            textObj.TextColor = Color.FromArgb(255, 56, 55, 54);
            TitleLabel.Wrapping = true;
        }

        protected override void InitializeImage()
        {  }

        protected override void LayoutImages()
        {  }

        protected override void LayoutCollapseButton()
        { }


        protected override void LayoutTitle()
        {
            var bounds = Outerbox.Bounds;
            // Example: a 200 x 100 box gives a 190 x 90 label placed 5 right and 5 down.
            bounds.Inflate(-5, -5);
            TitleLabel.Bounds = bounds;
            TitleLabel.Alignment = GoObject.TopLeft;
        }

    }
}
