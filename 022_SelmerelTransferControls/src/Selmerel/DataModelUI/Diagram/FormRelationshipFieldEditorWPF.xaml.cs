/*
 * Dialog that hosts a RelationshipFieldEditorWPF and passes the data model and relationship to it.
 * Pressing OK closes the dialog only when the editor accepts the input and writes its changes
 * back. The class is marked obsolete in favour of RelationshipFieldEditorControl.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.DataModel;

namespace Selmerel.DataModelUI.Diagram
{
    /// <summary>
    /// Interaction logic for FormRelationshipFieldEditorWPF.xaml
    /// </summary>
    [Obsolete("Use RelationshipFieldEditorControl instead")]
    public partial class FormRelationshipFieldEditorWPF : OKCancelDialogFormWPF
    {
        public FormRelationshipFieldEditorWPF()
        {
            InitializeComponent();
        }

        public FormRelationshipFieldEditorWPF(DbDataModel dataModel, DbRelationship relationship)
        {
            InitializeComponent();

            // DataModel must be set first, because setting Relationship builds the grid columns
            // from DataModel's meta objects.
            this.relationshipFieldEditor.DataModel = dataModel;
            this.relationshipFieldEditor.Relationship = relationship;
        }
            
        /// <summary>
        /// Forwards to the editor; after a successful OK this returns the caller's original object
        /// with the edits applied.
        /// </summary>
        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbRelationship Relationship
        {
            get
            {
                return this.relationshipFieldEditor.Relationship;
            }
            set
            {
                this.relationshipFieldEditor.Relationship = value;
            }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // OkToProceed validates the alias and the field pairs and copies the edits into the
            // passed relationship; on failure DialogResult is cleared and the dialog stays open.
            if (this.relationshipFieldEditor.OkToProceed())
            {
                base.Close();
            }
            else
            {
                DialogResult = null;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Title = Localization.Localizable.Controls.FormRelationshipFieldEditor_Text;
        }
    }
}
