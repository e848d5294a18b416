/*
 * Dialog that hosts RelationshipManagerControlWpf. The constructor hands the control the document
 * and the starting relationship list. Callers read the edited list, the foreign key collisions and
 * RelationshipsModified from the dialog.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for FormDataModelRelationshipManagerWpf.xaml
    /// </summary>
    public partial class FormDataModelRelationshipManagerWpf : OKCancelDialogFormWPF
    {
        private DataModelDocument _dataModelDocument;

        /// <summary>
        /// Recomputed on every read by comparing the XML serialization of the original list with
        /// that of the current list. Any difference in serialized form, including order, counts as
        /// modified.
        /// </summary>
        public bool RelationshipsModified => Selmerel.Core.XmlConverter.GetXml(RelationshipManagerControlWpf.Original) != Selmerel.Core.XmlConverter.GetXml(RelationshipManagerControlWpf.Relationships);

        public ForeignKeyCollisionInfoList FkCollisions => RelationshipManagerControlWpf.FkCollisions;

        public FlowDocumentRelationshipList ModifiedRelationshipList => RelationshipManagerControlWpf.Relationships;

        public FormDataModelRelationshipManagerWpf(DataModelDocument document, FlowDocumentRelationshipList relationships)
        {
            InitializeComponent();

            _dataModelDocument = document;

            RelationshipManagerControlWpf.Original = relationships;
            RelationshipManagerControlWpf.Document = document;
        }
    }


}
