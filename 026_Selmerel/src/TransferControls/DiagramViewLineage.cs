/*
 * Hosts a lineage document in a view that can be browsed but not linked. The constructor creates
 * the document and registers this view with it. Arrow keys step through the document's items
 * instead of moving the selection. AutoLayout arranges the nodes with two tree-layout passes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Layout;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DiagramViewLineage : DiagramViewBase
	{
		#region Color Settings
		public static readonly Color NormalFlowColor = Color.Green;
		public static readonly Color ErrorFlowColor = Color.Red;

		public static readonly Pen NormalPen = new Pen(NormalFlowColor);
		public static readonly Pen ErrorPen = new Pen(ErrorFlowColor);

		public static readonly SolidBrush NormalBrush = new SolidBrush(NormalFlowColor);
		public static readonly SolidBrush ErrorBrush = new SolidBrush(ErrorFlowColor);
		#endregion

		public DiagramViewLineage()
		{
			InitializeComponent();
			
			this.Document = new DiagramDocumentLineage();
			((DiagramDocumentBase)this.Document).DefaultView = this;
			this.SheetStyle = GoViewSheetStyle.Sheet;

			base.AllowLink = false;

			this.PrimarySelectionColor = this.SecondarySelectionColor = Color.Empty;
		}

		internal DiagramDocumentLineage LineageDocument
		{
			get { return this.Document as DiagramDocumentLineage; }
		}

		protected override void OnKeyDown(KeyEventArgs evt)
		{
			// Masking with KeyCode drops the modifier bits, so Shift+Right is handled the same as
			// Right.
			switch(evt.KeyData & Keys.KeyCode)
			{
				case Keys.Control:
					break;
				// Right and Down both step forward, and Left and Up both step back. The flag is
				// true for horizontal keys and false for vertical ones. Arrow keys never reach
				// base.OnKeyDown, so the view's own arrow-key moves are skipped.
				case Keys.Right:
					evt.Handled = true;
					evt.SuppressKeyPress = true;
					LineageDocument.MoveNext(true);
					break;
				case Keys.Down:
					evt.Handled = true;
					evt.SuppressKeyPress = true;
					LineageDocument.MoveNext(false);
					break;
				case Keys.Left:
					evt.Handled = true;
					evt.SuppressKeyPress = true;
					LineageDocument.MovePrev(true);
					break;
				case Keys.Up:
					evt.Handled = true;
					evt.SuppressKeyPress = true;
					LineageDocument.MovePrev(false);
					break;
				default:
					base.OnKeyDown(evt);
					break;
			}
		}
		
		private void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
		{
			this.RaiseUndoRedoUpdatedEvent();
		}
          
		public override void AutoLayout()
		{
			// First pass is a layered tree layout over a network built from the document as it
			// stands.
			GoLayoutTree plan = new GoLayoutTree();
			GoLayoutTreeNetwork net = new GoLayoutTreeNetwork(this.Document);
			plan.Document = this.Document;
			plan.Style = GoLayoutTreeStyle.Layered;
			plan.Network = net;
			plan.SetsPortSpot = true;
			// Spacing is 50 more than the layout object's default.
			plan.NodeSpacing += 50;
			plan.PerformLayout();
			// The second pass uses a fresh network and layout built from the positions left by the
			// first pass. FixedRoots keeps the root nodes where they currently are.
			plan = new GoLayoutTree();
			net = new GoLayoutTreeNetwork(this.Document);
			plan.Document = this.Document;
			plan.Network = net;
			plan.NodeSpacing += 50;
			plan.SetsPortSpot = true;
			plan.Arrangement = GoLayoutTreeArrangement.FixedRoots;
			plan.PerformLayout();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Passes the level straight through to the lineage document.
		/// </summary>
		internal void ExpandToLevel(int level)
		{
			LineageDocument.ExpandToLevel(level);
		}
	}
}
