/*
 * Describes a report mining UdDocument as one line holding its type label and its name without
 * extension. No actions or maps are listed.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Text;

namespace Selmerel.DataTransfer
{
    public class ReportMiningDescriptor : IDescriptor
    {
        private readonly UdDocument _reportMiningDocument;

        public ReportMiningDescriptor(UdDocument dataprepDocument)
        {
            _reportMiningDocument = dataprepDocument;
        }
        public string GetDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_reportMiningDocument.Name);
        }

        public string GetDocumentType()
        {
            return "ReportMining Document";
        }

        /// <summary>
        /// Virtual, so subclasses can add detail. The header computes the same name that
        /// GetDocumentName returns.
        /// </summary>
        public virtual string GetFullDescription()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{GetDocumentType()}: {FilePath.GetFileNameWithoutExtension(_reportMiningDocument.Name)}");
            return sb.ToString();
        }
    }
}
