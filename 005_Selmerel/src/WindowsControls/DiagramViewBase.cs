/*
 * A GoDiagram view that configures auto-scroll, removes the page sheet and adds a panning tool,
 * then adds bounded stepwise zoom, zoom-to-fit, force-directed layout, freezing, multi-step
 * undo/redo, expand/collapse and page setup. Freezing works by making the document's default layer
 * unmodifiable. Undo/redo names are exposed through IUndoRedoCommandObserver, and subclasses
 * signal changes with RaiseUndoRedoUpdatedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Selmerel.Localization;
using Selmerel.IDE;
using Northwoods.Go.Layout;

namespace Selmerel.WindowsControls
{
    public partial class DiagramViewBase : GoView, IUndoRedoCommandObserver
    {
        private bool _IsFrozen;
        private IContainer components;

        /// <summary>
        /// The zoom range is 10% to 300%. Only ZoomIn and ZoomOut pass their result through
        /// EnsureScaleBounds.
        /// </summary>
        internal const float MaximumZoom = 3f;
        internal const float MinimumZoom = .1f;

        /// <summary>
        /// Replaced only when the page setup dialog is confirmed; the dialog edits a clone, so
        /// cancelling leaves it unchanged.
        /// </summary>
        protected PageSettings PrintPageSettings { get; set; } = new PageSettings();

        public DiagramViewBase()
        {
            InitializeComponent();
            AutoScrollRegion = new Size(50, 50);
            AutoScrollTime = 50;
            AutoScrollDelay = 400;
            SheetStyle = GoViewSheetStyle.None;

            // Added to the view's mouse-down tools.
            MouseDownTools.Add(new DiagramPanningTool(this));
            
            BorderStyle = BorderStyle.None;
        }

        public DiagramDocumentBase DiagramDocument
        {
            // The cast throws if the view's document is not a DiagramDocumentBase.
            get { return (DiagramDocumentBase)Document; }
        }

        public virtual bool IsFrozen {
            get { return _IsFrozen; }
            set
            {
                _IsFrozen = value;
                // Requires a document to be attached. Setting true makes the default layer
                // unmodifiable, and false makes it modifiable again.
                Document.DefaultLayer.SetModifiable(!value);
            }
        }

        public virtual bool ShowEditors { get; set; }


        protected override void OnKeyDown(KeyEventArgs evt)
        {
            base.OnKeyDown(evt);
            // Ctrl shows the grab cursor, but only when the default cursor is active; releasing
            // any key restores the default cursor.
            if (evt.Control && Cursor == Cursors.Default) Cursor = DiagramPanningTool.GrabCursor;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            Cursor = Cursors.Default;
        }

        public virtual void ZoomToFit()
        {
            GoDocument gd = Document;
            // Recomputing the document bounds and rescaling are grouped into one transaction named
            // ZoomToFit.
            gd.StartTransaction();
            gd.Bounds = gd.ComputeBounds();
            RescaleToFit();
            gd.FinishTransaction(Localizable.Strings.ZoomToFit);
        }

        internal static void EnsureScaleBounds(ref float scale)
        {
            if (scale > MaximumZoom)
            {
                scale = MaximumZoom;
            }
            else if (scale < MinimumZoom)
            {
                scale = MinimumZoom;
            }
        }

        public virtual void ZoomIn()
        {
            // The scale is rounded to two decimals: 1.0 / 0.9 = 1.111 becomes 1.11, and 2.9 / 0.9
            // = 3.22 is clamped to 3. Zooming out from 1.0 gives 0.9.
            float scale = (float)(Math.Round(DocScale / 0.9f * 100) / 100d);
            EnsureScaleBounds(ref scale);
            DocScale = scale;
        }

        public virtual void ZoomOut()
        {
            float scale = (float)(Math.Round(DocScale * 0.9f * 100) / 100d);
            EnsureScaleBounds(ref scale);
            DocScale = scale;
        }

        public virtual void AutoLayout()
        {
            var layout = new GoLayoutForceDirected {Document = Document, SetsPortSpots = true};
            // The layout and the zoom-to-fit that follows are finished as two separate
            // transactions.
            layout.Document.StartTransaction();
            layout.PerformLayout();
            layout.Document.FinishTransaction(Localizable.Strings.ForceDirectedLayout);
            ZoomToFit();
        }

        public void PageSetup()
        {
            var psd = new PageSetupDialog
                {
                    PageSettings = (PageSettings) PrintPageSettings.Clone()
                };

            // The dialog's printer settings come from the cloned page settings, so both refer to
            // the same printer.
            psd.PrinterSettings = psd.PageSettings.PrinterSettings;
            if (psd.ShowDialog() == DialogResult.OK)
            {
                PrintPageSettings = psd.PageSettings;
            }
        }

        public override void Undo()
        {
            Undo(1);
        }

        public override void Redo()
        {
            Redo(1);
        }

        public virtual void Undo(int commandCount)
        {
            // Stops early once nothing is left to undo; a count of zero or less does nothing.
            for (var i = 0; i < commandCount && CanUndo(); i++)
            {
                UndoManager.Undo();
            }
        }

        public virtual void Redo(int commandCount)
        {
            for (var i = 0; i < commandCount && CanRedo(); i++)
            {
                UndoManager.Redo();
            }
        }

        /// <summary>
        /// The Go undo manager names only its next edit, so the list holds at most one entry.
        /// </summary>
        public virtual string[] GetUndoCommands()
        {
            return CanUndo() ? new[] { UndoManager.UndoPresentationName } : new string[0];
        }

        public virtual string[] GetRedoCommands()
        {
            return CanRedo() ? new[] { UndoManager.RedoPresentationName } : new string[0];
        }

        public event EventHandler<EventArgs> UndoRedoUpdated;

        protected void RaiseUndoRedoUpdatedEvent()
        {
            UndoRedoUpdated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void ExpandAll(bool raiseChange = true)
        {
            foreach (var collapsible in Document.OfType<IGoCollapsible>())
            {
                collapsible.Expand();
            }
        }

        public virtual void CollapseAll()
        {
            foreach (var collapsible in Document.OfType<IGoCollapsible>())
            {
                collapsible.Collapse();
            }
        }

        protected PointF GetDocumentPointF(int X, int Y)
        {
            // The X and Y arguments are screen coordinates. Fixed offsets of 6 and 28, scaled by
            // DocScale, are subtracted before the point is converted to client coordinates and
            // then to document coordinates; at scale 1, (100, 100) becomes (94, 72).
            var dX = X - 6*DocScale;
            var dy = Y - 28*DocScale;

            var point = new Point((int) dX, (int) dy);
            point = PointToClient(point);

            return ConvertViewToDoc(point);
        }

        protected PointF GetAbsolutePoint(DragEventArgs e)
        {
            // Uses the drag event's screen coordinates.
            return GetDocumentPointF(e.X, e.Y);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
