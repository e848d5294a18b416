/*
 * Defines the shared behavior of flow and data-flow links and the stroke they draw with.
 * ControlFlowLinkBase chooses among normal, selected and error colors, recoloring when selection
 * changes and on Refresh, which derives the error state from ErrorMessage. Its drawn stroke is a
 * BoundsLink, which snapshots its points when the user starts reshaping it and raises a document
 * change once the pointer enters or leaves, so old and new points can be compared. A right-click
 * builds a popup menu from the commands that subclasses add through GetContextSpecificCommands.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Drawing2D;
using Selmerel.DataModel.Diagram;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class BoundsLink : GoLink, IBoundsLink
    {
        /// <summary>
        /// Set on the first DoResize of a reshape and cleared by OnEnterLeave; while it is set,
        /// later resize steps keep the original snapshot.
        /// </summary>
        private bool beginDrag;
        private PointF[] oldPoints;

        /// <summary>
        /// Subhint passed with the change event raised after a reshape.
        /// </summary>
        public const int PointsChanged = 600;

        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            if(!beginDrag)
            {
                beginDrag = true;
                oldPoints = CopyPointsArray();
            }
            base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
        }

        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            if(beginDrag)
            {
                // The same Bounds goes in as both old and new value; the point change itself is
                // exposed through GetOldPoints and GetPoints.
                Document.RaiseChanged(901, PointsChanged, this, 0, null, this.Bounds, 0, null, this.Bounds);
                beginDrag = false;
            }
            return base.OnEnterLeave(@from, to, view);
        }

        public PointF[] GetPoints()
        {
            return CopyPointsArray();
        }

        /// <summary>
        /// Null until the first reshape; after that, the points from the start of the latest
        /// reshape.
        /// </summary>
        public PointF[] GetOldPoints()
        {
            return oldPoints;
        }
    }
    
    /// <summary>
    ///  The basbe class for DataflowLink and FlowLink. Obviously since we have Dataflow and Flow links.
    /// </summary>
    public abstract class ControlFlowLinkBase : GoLabeledLink, IFlowLink
    {
        // This is created when OnContextClick is called.
        private PopupMenuBase PopupMenu;
        /// <summary>
        /// Created lazily by ContextControl; OnContextClick shows the popup menu against it.
        /// </summary>
        private Control _ContextControl;

        public ControlFlowLinkBase()
        {
            Init();
        }

        /// <summary>
        /// Refresh copies this into IsInError and the tooltip; null or empty means no error.
        /// </summary>
        public string ErrorMessage;

        public ControlFlowLinkBase(FlowDocumentItemLink connector) : this()
        {
            Connector = connector;
        }

        public virtual Color ErrorColor { get; set; } = Color.Red;

        public virtual Color SelectedColor { get; set; } = Color.Blue;

        public virtual Color NormalColor { get; set; } = Color.Green;

        /// <summary>
        /// true gives rounded segments with jump-overs and false a plain line; subclasses may
        /// override the setter.
        /// </summary>
        public virtual bool Orthogonal
        {
            get { return base.Orthogonal; }
            set
            {
                base.Orthogonal = value;
                if (value)
                {
                    Style = GoStrokeStyle.RoundedLineWithJumpOvers;
                }
                else
                {
                    Style = GoStrokeStyle.Line;
                }
            }
        }
        public virtual Control ContextControl
        {
            get
            {
                return _ContextControl ?? (_ContextControl = new Control());
            }
        }

        public bool IsInError { get; private set; }

        public FlowDocumentItemLink Connector { get; set; }
        public virtual void Decorate()
        {
            RestoreColor();
        }

        /// <summary>
        /// This MUST be called whenever the underlying transform data changes.
        /// </summary>
        public virtual void Refresh()
        {
            string errMsg = GetErrorMessage();
            IsInError = !string.IsNullOrEmpty(errMsg);
            ToolTipText = errMsg;  // display error message in tooltip
            Decorate();
        }

        /// <summary>
        /// Runs from the constructor, before any subclass constructor body, so overrides must not
        /// depend on fields those bodies set.
        /// </summary>
        protected virtual void Init()
        {
            ToArrow = false;
            Selectable = true;  // select-able by default
            RestoreColor();
            HighlightPenColor = SelectedColor;


            Orthogonal = true;
            Relinkable = false;
        }

        public override GoLink CreateRealLink()
        {
            return new BoundsLink();
        }

        /// <summary>
        /// The dash style is restored last, so dashed subclasses keep their pattern after
        /// recoloring. Ports get the brush color, and the pen color too when
        /// FlowColors.USE_NEW_COLORS is on; FromPort and ToPort must be GoPort instances.
        /// </summary>
        protected virtual void SetColor(Color color)
        {
            // save dash style because setting color resets it to Solid
            DashStyle savedDashStyle = Pen.DashStyle;

            // Brush for arrow, pen for line
            BrushColor = color;
            PenColor = color;

            // Brush only for ports (circles)
            if (FromPort != null)
            {
                ((GoPort)FromPort).BrushColor = color;
                if (FlowColors.USE_NEW_COLORS)
                {
                    ((GoPort)FromPort).PenColor = color;
                }
            }
            if (ToPort != null)
            {
                ((GoPort)ToPort).BrushColor = color;
                if (FlowColors.USE_NEW_COLORS)
                {
                    ((GoPort)ToPort).PenColor = color;
                }
            }

            Pen.DashStyle = savedDashStyle;
        }

        private string GetErrorMessage()
        {
            return ErrorMessage;
        }

        public override void OnGotSelection(GoSelection sel)
        {
            base.OnGotSelection(sel);
            SetColor(SelectedColor);
        }

        public override void OnLostSelection(GoSelection sel)
        {
            base.OnLostSelection(sel);
            RestoreColor();
        }

        /// <summary>
        /// The error color takes precedence over the normal color; only OnGotSelection applies the
        /// selected color.
        /// </summary>
        private void RestoreColor()
        {
            if (IsInError)
                SetColor(ErrorColor);
            else
                SetColor(NormalColor);
        }
        /// <summary>
        /// The menu is rebuilt on every right-click, so its commands reflect the link's current
        /// state.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            var contextSpecificCommands = GetContextSpecificCommands();

            BuildPopupMenu(contextSpecificCommands);

            PopupMenu.Show(ContextControl);

            // return result from base.
            return base.OnContextClick(evt, view);
        }

        public virtual List<ICommand> GetContextSpecificCommands()
        {
            return new List<ICommand>();
        }

        private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            var builder = new DiagramToolbarBuilder();

            this.PopupMenu = builder.BuildPopupMenu(contextSpecificCommands);
        }
    }
}
