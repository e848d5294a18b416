/*
 * Describes a dataprep document as a single line made of its type label and its name without
 * extension. Unlike the flow document descriptors, it lists no actions or maps.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class DataprepDescriptor : IDocumentDescriptor
    {
        private readonly DataprepDocument _dataprepDocument;

        public DataprepDescriptor(DataprepDocument dataprepDocument)
        {
            _dataprepDocument = dataprepDocument;
        }
        public string GetDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_dataprepDocument.Name);
        }

        public string GetDocumentType()
        {
            return "Dataprep Document";
        }

        /// <summary>
        /// Virtual, so a subclass can extend the description. The result ends with a line
        /// terminator because it is written with AppendLine.
        /// </summary>
        public virtual string GetFullDescription()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{GetDocumentType()}: {FilePath.GetFileNameWithoutExtension(_dataprepDocument.Name)}");
            return sb.ToString();
        }
    }
}
