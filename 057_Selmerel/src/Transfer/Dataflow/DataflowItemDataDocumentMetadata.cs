using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DocumentMetadata")]
    public class DataflowItemDataDocumentMetadata : DataflowItemDataRecordTransformation
    {
        public DataflowItemDataDocumentMetadata()
        {
            Layout = new RecordLayout();
        }

        /// <summary>
        /// Path of the document whose metadata this action provides.
        /// </summary>
        public FilePath FilePath { get; set; }
    }
}
