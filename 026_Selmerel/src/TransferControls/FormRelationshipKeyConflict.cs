/*
 * Shows a single RelationshipKeyConflictControl filling the body panel of an OK/Cancel dialog. The
 * two-argument constructor builds the layout and then passes the relationship and target node to
 * the control, and Relationship reads the result back from that control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormRelationshipKeyConflict : OKCancelDialogForm
    {
        private IContainer components;

        private RelationshipKeyConflictControl relationshipKeyConflictControl1;

        /// <summary>
        /// Reads from the hosted control on each call rather than keeping a copy on the form.
        /// </summary>
        public RelationshipAdd Relationship
        {
            get
            {
                return this.relationshipKeyConflictControl1.Relationship;
            }
        }

        public FormRelationshipKeyConflict()
        {
            this.InitializeComponent();
        }

        public FormRelationshipKeyConflict(RelationshipAdd relationshipAdd, IFlowNode toNode)
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates the control this call uses.
            this.relationshipKeyConflictControl1.Init(relationshipAdd, toNode);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.relationshipKeyConflictControl1 = new RelationshipKeyConflictControl();
            this.panelBody.SuspendLayout();
            base.SuspendLayout();
            this.panelBody.Controls.Add(this.relationshipKeyConflictControl1);
            this.panelBody.Size = new Size(624, 208);
            this.relationshipKeyConflictControl1.AllowSkinning = true;
            this.relationshipKeyConflictControl1.BackColor = SystemColors.Window;
            this.relationshipKeyConflictControl1.Dock = DockStyle.Fill;
            this.relationshipKeyConflictControl1.Location = new Point(0, 23);
            this.relationshipKeyConflictControl1.Margin = new Padding(5);
            this.relationshipKeyConflictControl1.Name = "relationshipKeyConflictControl1";
            this.relationshipKeyConflictControl1.Size = new Size(624, 208);
            this.relationshipKeyConflictControl1.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(624, 231);
            this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            base.Name = "FormRelationshipKeyConflict";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Relationship Key Conflict";
            this.panelBody.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
