/*
 * A collapsible diagram node for a lineage item: a rounded rectangle filled by the type of the
 * item's action template, with two gray copies behind it. The copies appear as a stack when some
 * parents or children are collapsed. Actions and elements show their template's image on a small
 * white circle, documents show a file-type image, and shared actions show an empty image.
 * Highlighting changes the pen and label font and then redoes the layout. Context clicks show a
 * popup from GetContextSpecificCommands, and double clicks raise DoubleClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.IDE;
using Selmerel.TransferFlowUI.Common;
using Selmerel.WindowsControls;
using Northwoods.Go;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    internal class LineageNode : CollapsibleGraphNode
    {
        private const float HightLightFontSize = 16;
        private const float NormalWidth = 1f;
        private readonly Color HighLightColor = Color.Blue;
        private readonly Color NormalColor = Color.Black;
        private readonly GoShape _ImageBack;
        private readonly Color SecondaryHighlightColor = Color.Orange;
        private const float NormalFontSize = 8;
        private const float SecondaryHighlightWidth = 1.5f;
        private readonly GoRoundedRectangle backCopy;
        private readonly GoRoundedRectangle backCopy2;
        private readonly LineageItem item;
        private PopupMenuBase PopupMenu;
        private Control _ContextControl;
        private bool _IsHighlighted;

        public LineageNode()
        {
            Shape = new GoRoundedRectangle();
            Shape.Shadowed = false;

            backCopy = new GoRoundedRectangle();
            backCopy2 = new GoRoundedRectangle();

            backCopy2.Shadowed = true;

            // Both copies are inserted at index 0 so they sit behind the main shape; backCopy2 is
            // inserted last and so ends up backmost.
            Insert(0, backCopy);
            Insert(0, backCopy2);
            LabelSpot = GoObject.Left;
            Text = String.Empty;
            Label.Multiline = true;
        }


        /// <summary>
        /// An element finds its action in the shared LineageManager graph by document and action
        /// name, so it takes its action's colour and image.
        /// </summary>
        public LineageNode(LineageItem item)
            : this()
        {
            this.item = item;
            var backColor = Color.White;
            LineageAction action = null;

            if (item is LineageElement)
            {
                var element = item as LineageElement;
                action = LineageManager.Instance.GetGraph().DocumentActions.Get(element.Document, element.Action);
            }

            if (item is LineageAction)
                action = item as LineageAction;

            if (action != null)
            {
                // ETL and any type not listed here both get light orange.
                switch (action.TemplateType)
                {
                    case FlowActionTemplateType.Database:
                    case FlowActionTemplateType.Cleanse:
                        backColor = GoContainer._TreeHeaderColorLightGreen;
                        break;

                    case FlowActionTemplateType.Destination:
                        backColor = GoContainer._TreeHeaderColorLightYellow;
                        break;

                    case FlowActionTemplateType.Standard:
                        backColor = GoContainer._TreeHeaderColorLightPurple;
                        break;

                    case FlowActionTemplateType.Source:
                        backColor = GoContainer._TreeHeaderColorLightBlue;
                        break;

                    case FlowActionTemplateType.ETL:
                        backColor = GoContainer._TreeHeaderColorLightOrange;
                        break;
                    default:
                        backColor = GoContainer._TreeHeaderColorLightOrange;
                        break;
                }

                // The template image is shown on a 25 by 25 white circle that cannot be selected.
                var actionTemplate = FlowTemplateLoader.Instance.Get(action.ActionTemplateName);

                _ImageBack = new GoEllipse();
                _ImageBack.FillEllipseGradient(Color.White, Color.White);
                _ImageBack.Height = _ImageBack.Width = 25;
                _ImageBack.Selectable = false;
                Add(_ImageBack);

                Image = new GoImage();
                Image.Image = actionTemplate.Image;
                Image.Selectable = false;
                Add(Image);
            }

            // A document is filled light gray. Its image key is the extension in lower case with
            // the dot removed, so "Orders.XLSX" gives "xlsx".
            if (item is LineageDocument)
            {
                backColor = Color.LightGray;

                _ImageBack = new GoEllipse();
                _ImageBack.FillEllipseGradient(Color.White, Color.White);
                _ImageBack.Height = _ImageBack.Width = 25;
                _ImageBack.Selectable = false;
                Add(_ImageBack);

                Image = new GoImage();
                Image.Image = FileTypeImageMap.GetImage(Core.FilePath.GetExtension(item.Name).Replace(".", "").ToLower());
                Image.Selectable = false;
                Add(Image);
            }
            else if (item is LineageSharedAction)
            {
                backColor = Color.LightGray;

                _ImageBack = new GoEllipse();
                _ImageBack.FillEllipseGradient(Color.White, Color.White);
                _ImageBack.Height = _ImageBack.Width = 25;
                _ImageBack.Selectable = false;
                Add(_ImageBack);

                Image = new GoImage();
                Image.Selectable = false;
                Add(Image);
            }

            // Every fill fades to white across a 32-step gradient; the stack copies are always
            // gray.
            Shape.FillSimpleGradient(backColor, Color.White, 32);
            backCopy.FillSimpleGradient(Color.Gray, Color.White, 32);
            backCopy2.FillSimpleGradient(Color.Gray, Color.White, 32);

            // Sets the copies' visibility and shadow for the node's starting expand state.
            UpdateHandles();
        }

        private GoImage Image { get; set; }

        /// <summary>
        /// Returns the hosting view, or a new unparented Control when the node is not in a view, so
        /// the popup always gets a non-null owner.
        /// </summary>
        public virtual Control ContextControl
        {
            get
            {
                if (View == null)
                {
                    _ContextControl = new Control();
                    return _ContextControl;
                }

                _ContextControl = View;
                return _ContextControl;
            }
        }

        public LineageItem Item
        {
            get { return item; }
        }

        public bool IsHighlighted
        {
            get { return _IsHighlighted; }
            set
            {
                _IsHighlighted = value;
                RefreshNode();
            }
        }

        public bool Visited { get; set; }

        public event EventHandler<EventArgs> DoubleClick;

        /// <summary>
        /// Only one of the main shape and backCopy2 carries the shadow; while the copies are
        /// visible, it is backCopy2.
        /// </summary>
        private void SetShadow()
        {
            if (backCopy2.Visible)
            {
                backCopy2.Shadowed = true;
            }

            Shape.Shadowed = !backCopy2.Shadowed;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // Layout waits until initialization finishes.
            if (Initializing)
            {
                return;
            }

            // The circle's bottom-left corner is placed 25 left of and 15 above the label's
            // bottom-left corner, and the image is aligned to the circle's left edge.
            if (Image != null)
            {
                _ImageBack.SetSpotLocation(GoObject.BottomLeft, Label, GoObject.BottomLeft, -25, -15);
                Image.SetSpotLocation(GoObject.Left, _ImageBack, GoObject.Left);
            }

            // backCopy is null only while the base constructor runs. The copies take the shape's
            // bounds and are shifted right and down by 7 and 14 to draw a stack.
            if (backCopy != null)
            {
                const int offset = 7;

                backCopy.Bounds = backCopy2.Bounds = Shape.Bounds;
                backCopy.SetSpotLocation(GoObject.BottomLeft, Shape, GoObject.BottomLeft, offset, offset);
                backCopy2.SetSpotLocation(GoObject.BottomLeft, Shape, GoObject.BottomLeft, offset * 2,
                    offset * 2);
            }
        }

        protected override void UpdateHandles()
        {
            base.UpdateHandles();

            if (backCopy2 == null)
            {
                return;
            }

            // The stack shows when the left handle is visible with parents collapsed, or when the
            // right handle is visible with children collapsed.
            var visible = false;
            if (LeftHandle.Visible && !AreParentsExpanded)
            {
                visible = true;
            }
            else if (RightHandle.Visible && !AreChildrenExpanded)
            {
                visible = true;
            }

            backCopy.Visible = backCopy2.Visible = visible;

            SetShadow();
        }

        /// <summary>
        /// A new popup menu is built on each context click from the node's current commands.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            var list = GetContextSpecificCommands();

            BuildPopupMenu(list);

            PopupMenu.Show(ContextControl);
            return base.OnContextClick(evt, view);
        }

        private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            var builder = new LineageToolbarBuilder();
            PopupMenu = builder.BuildPopupMenu(contextSpecificCommands);
        }

        /// <summary>
        /// The base node offers no commands; subclasses override this to fill the menu.
        /// </summary>
        public virtual List<ICommand> GetContextSpecificCommands()
        {
            return new List<ICommand>();
        }

        public virtual void RefreshNode()
        {
            if (IsHighlighted)
            {
                HighLight();
            }
            else
            {
                RemoveHighLight();
            }
        }

        /// <summary>
        /// A blue pen of width 3 and a 16-point label. The layout is redone because the font change
        /// resizes the label and moves the image and stack copies.
        /// </summary>
        internal void HighLight()
        {
            var pen = new Pen(HighLightColor);
            pen.Width = 3;
            Pen = pen;
            Label.FontSize = HightLightFontSize;
            LayoutChildren(null);
        }

        /// <summary>
        /// Returns to a black pen of width 1 and an 8-point label.
        /// </summary>
        internal void RemoveHighLight()
        {
            var pen = new Pen(NormalColor);
            pen.Width = NormalWidth;
            Pen = pen;
            Label.FontSize = NormalFontSize;
            LayoutChildren(null);
        }

        /// <summary>
        /// Changes only the pen, to orange at 2.5, so the label size and layout stay as they were.
        /// </summary>
        internal void SecondaryHighlight()
        {
            var pen = new Pen(SecondaryHighlightColor);
            pen.Width = 2.5f;
            Pen = pen;
            LayoutChildren(null);
        }

        /// <summary>
        /// Returns false whether or not any handler is attached.
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            if (DoubleClick != null)
            {
                DoubleClick.Invoke(this, EventArgs.Empty);
            }

            return false;
        }
    }
}
