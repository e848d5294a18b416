/*
 * Edits a relationship of a data model document on a clone. The object passed in is kept as
 * Original and the edited clone is exposed as Modified, so the caller can compare the two or apply
 * the changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormRelationshipFieldEditor : OKCancelDialogForm
    {
        private IContainer components;
        private RelationshipFieldEditorControl relationshipFieldEditorControl;

        public FormRelationshipFieldEditor(DataModelDocument flowDocument, FlowDocumentItemRelationship relationship)
        {
            InitializeComponent();

            relationshipFieldEditorControl.FlowDocument = flowDocument;

            Original = relationship;
            // The editor gets an XML-serialized clone, so edits made in the editor never touch
            // Original.
            relationshipFieldEditorControl.Relationship = relationship.CloneWithXmlSerialization();
        }

        public FlowDocumentItemRelationship Original { get; set; }
        /// <summary>
        /// Read from the editor each time, so it reflects the edits made so far.
        /// </summary>
        public FlowDocumentItemRelationship Modified => relationshipFieldEditorControl.Relationship;

        /// <summary>
        /// Closes only when the editor's OkToProceed check passes, calling Close directly rather
        /// than the base OK handler. Otherwise DialogResult None keeps the dialog open.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (relationshipFieldEditorControl.OkToProceed())
            {
                Close();
            }
            else
            {
                DialogResult = DialogResult.None;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Text = Localization.Localizable.Controls.EditRelationship;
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
            relationshipFieldEditorControl = new RelationshipFieldEditorControl();
            panelBody.SuspendLayout();
            SuspendLayout();

            panelBody.Controls.Add(relationshipFieldEditorControl);
            panelBody.Size = new Size(464, 327);

            relationshipFieldEditorControl.AllowSkinning = true;
            relationshipFieldEditorControl.BackColor = SystemColors.Window;
            relationshipFieldEditorControl.Dock = DockStyle.Fill;
            relationshipFieldEditorControl.Location = new Point(0, 0);
            relationshipFieldEditorControl.Name = "relationshipFieldEditorControl";
            relationshipFieldEditorControl.Size = new Size(464, 327);
            relationshipFieldEditorControl.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 350);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "FormRelationshipFieldEditor";
            ShowCancel = true;
            helpProvider.SetShowHelp(this, true);
            Text = "Edit Relationship";

            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
