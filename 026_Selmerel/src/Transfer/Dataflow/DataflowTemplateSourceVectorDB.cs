/*
 * Describes VectorDBLookup, which derives from the database lookup map template and is placed in
 * the AI tag group. Its editor sets up the vector database connection, then the embedding
 * connection, then the index to pick.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceVectorDB : DataflowTemplateDatabaseLookupMap
	{
        public DataflowTemplateSourceVectorDB()
        {
            Name = "VectorDBLookup";
            Descriptor = Localizable.FlowTemplates.VectorDBLookup;
            Image = IconManager.GetImage(Localizable.Images.VectorDBLookUp);
            GroupCategory = TagGroup.AI;
        }

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageVectorDbConnection), typeof(WizardPageVectorEmbeddingConnection),
                typeof(WizardPageVectorDbPickIndex)
            ];
        }
	}
}
