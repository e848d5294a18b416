/*
 * Template for describing a flow document as text. GetFullDescription writes a header line made of
 * the subclass's type label and the document name without extension. It then lets the subclass
 * append its actions and finally appends each map's link type, start and end. Subclasses supply
 * only the type label and the actions section.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Text;

namespace Selmerel.DataTransfer
{
    public abstract class FlowDocumentDescriptorBase : IDocumentDescriptor
    {
        protected readonly FlowDocument _flowDocument;

        protected FlowDocumentDescriptorBase(FlowDocument flowDocument)
        {
            _flowDocument = flowDocument;
        }

        public abstract string GetDocumentType();

        public string GetDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(_flowDocument.Name);
        }

        public string GetFullDescription()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{GetDocumentType()}: {FilePath.GetFileNameWithoutExtension(_flowDocument.Name)}");
            AppendActions(sb);
            AppendMaps(sb);

            return sb.ToString();
        }

        protected abstract void AppendActions(StringBuilder sb);

        protected void AppendMaps(StringBuilder sb)
        {
            // AppendLine after the embedded \n\n leaves two blank lines under this heading. The
            // subclasses write their actions heading with Append, which leaves one blank line.
            sb.AppendLine("Maps: \n\n");
            foreach (FlowDocumentItemMap map in _flowDocument.Maps)
            {
                sb.AppendLine($"Map Type: {map.MapLinkType}");
                sb.AppendLine($"Map Start: {map.Start}");
                sb.AppendLine($"Map End: {map.End}");
            }
        }
    }
}
