/*
 * Gives a read-only view of one hosted document's title, type, file path and focus state, and
 * formats them into a multi-line text description. Every property reads the document again on each
 * access, so the description reflects the document's state when GetDescription is called.
 */
using System.Linq;
using System.Text;

namespace Selmerel.IDE.BaseWPF.Descriptors
{
    /// <summary>
    /// Describes visible attributes of a document window.
    /// </summary>
    public class DocumentWindowDescriptor : IWindowDescriptor
    {
        private readonly IDocumentWindowContentControl _document;

        public DocumentWindowDescriptor(IDocumentWindowContentControl document)
        {
            _document = document;
        }

        public string WindowType => _document.DocumentType;

        public string Title => _document.Text;

        /// <summary>
        /// Interfaces cannot overload ==, so this is reference equality with the IDE manager's
        /// currently selected document.
        /// </summary>
        public bool IsActive => _document == IdeManager.Instance.SelectedDocument;

        /// <summary>
        /// Only file-based documents have a path; any other document yields null, which
        /// GetDescription then leaves out.
        /// </summary>
        public string FilePath => (_document as IDocumentWindowFile)?.FilePath;

        public string GetDescription()
        {
            var builder = new StringBuilder();

            // The document's own description comes first, followed by the generic title-and-type
            // line.
            var descr = _document.GetDescription(null);
            var descr2 = $"Document window '{Title}' of type {WindowType}";

            builder.AppendLine(descr);
            builder.AppendLine(descr2);

            if (!string.IsNullOrEmpty(FilePath))
            {
                builder.AppendLine($"file: {FilePath}");
            }

            if (IsActive)
            {
                builder.Append("Is active: [Active]");
            }
            
            return builder.ToString();
        }
    }
}
