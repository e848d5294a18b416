/*
 * A dialog that hosts a relationship editor control filling its body, hands that control a data
 * model and relationship, and closes on OK only when the control's own check passes.
 */
using Selmerel.Transfer;
using System;
using System.ComponentModel;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class FormRelationshipFieldEditorVirtual : OKCancelDialogForm
	{
		private IContainer components;

		private RelationshipFieldEditorVirtualControl relationshipFieldEditorVirtualControl1;

		/// <summary>
		/// Reads the relationship straight from the hosted control, so it reflects whatever the
		/// control currently holds.
		/// </summary>
		public FlowDocumentItemRelationship Relationship => relationshipFieldEditorVirtualControl1.Relationship;

		public FormRelationshipFieldEditorVirtual()
		{
			InitializeComponent();
		}

		public FormRelationshipFieldEditorVirtual(DataModelDocumentVirtual dataModel, FlowDocumentItemRelationship relationship)
		{
			InitializeComponent();
			relationshipFieldEditorVirtualControl1.DataModel = dataModel;
			relationshipFieldEditorVirtualControl1.Relationship = relationship;
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			if (relationshipFieldEditorVirtualControl1.OkToProceed())
			{
				Close();
			}
			else
			{
				// A modal form stays open while DialogResult is None, so the user remains in the
				// editor to correct the input.
				base.DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}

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
			relationshipFieldEditorVirtualControl1 = new Selmerel.TransferControls.RelationshipFieldEditorVirtualControl();
			panelBody.SuspendLayout();
			SuspendLayout();
			panelBody.Controls.Add(relationshipFieldEditorVirtualControl1);
			panelBody.Size = new System.Drawing.Size(464, 327);
			relationshipFieldEditorVirtualControl1.AllowSkinning = true;
			relationshipFieldEditorVirtualControl1.ApplyControlFormatting = false;
			relationshipFieldEditorVirtualControl1.AutoScroll = true;
			relationshipFieldEditorVirtualControl1.BackColor = System.Drawing.SystemColors.Window;
			relationshipFieldEditorVirtualControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			relationshipFieldEditorVirtualControl1.Location = new System.Drawing.Point(0, 0);
			relationshipFieldEditorVirtualControl1.Name = "relationshipFieldEditorVirtualControl1";
			relationshipFieldEditorVirtualControl1.Size = new System.Drawing.Size(464, 327);
			relationshipFieldEditorVirtualControl1.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(464, 350);
			helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			base.Name = "FormRelationshipFieldEditorVirtual";
			base.ShowCancel = true;
			helpProvider.SetShowHelp(this, true);
			Text = "Edit Relationship";
			panelBody.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
