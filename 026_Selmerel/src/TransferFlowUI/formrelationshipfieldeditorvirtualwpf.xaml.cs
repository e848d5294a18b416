/*
 * Dialog wrapping a relationship field editor control. The constructor hands the control the
 * virtual data model and the relationship, Relationship reads the control's value back, and OK
 * yields true only when the control agrees to proceed.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public partial class FormRelationshipFieldEditorVirtualWPF : OKCancelDialogFormWPF
    {

        public FlowDocumentItemRelationship Relationship => relationshipFieldEditorVirtualControl1.Relationship;

        public FormRelationshipFieldEditorVirtualWPF()
        {
            InitializeComponent();
        }

        public FormRelationshipFieldEditorVirtualWPF(DataModelDocumentVirtual dataModel, FlowDocumentItemRelationship relationship)
        {
            InitializeComponent();

            relationshipFieldEditorVirtualControl1.DataModel    = dataModel;
            relationshipFieldEditorVirtualControl1.Relationship = relationship;
        }
        /// <summary>
        /// A failed OkToProceed check sets DialogResult to null rather than false.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            if (relationshipFieldEditorVirtualControl1.OkToProceed())
            {
                DialogResult = true;
            }
            else
            {
                DialogResult = null;
            }
        }
    }
}
