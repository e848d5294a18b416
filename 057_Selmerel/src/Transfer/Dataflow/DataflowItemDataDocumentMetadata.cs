/*
 * Defines a step that copies a PDF's document information into matching record fields. The
 * processor reads the file at FilePath once, on the first record, and caches the values. For every
 * record it sets the fields whose names match and then runs the layout's expressions.
 */
using System.Collections.Generic;
using PdfSharpCore.Pdf.IO;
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
        /// The PDF is opened through this path's UncPath.
        /// </summary>
        public FilePath FilePath { get; set; }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new DocumentMetadataProcessor(context, this);
    }

    /// <summary>
    /// Sets each field named after an entry of the PDF's document information (Title, Author, Subject,
    /// Keywords, Creator, Producer, CreationDate, ModificationDate, PageCount), then runs the layout's
    /// expressions. The document is read once, at the first record.
    /// </summary>
    internal class DocumentMetadataProcessor : ExpressionListSetProcessor
    {
        private readonly string DocumentPath;
        private Dictionary<string, object> Values;

        public DocumentMetadataProcessor(IFlowRuntimeContext context, DataflowItemDataDocumentMetadata itemData)
            : base(context, itemData)
        {
            // DocumentPath is null when no FilePath is set.
            DocumentPath = itemData.FilePath?.UncPath;
        }

        public override void Process(IDataflowTask task)
        {
            var mapped = task.Mapped;
            // The values are read lazily and kept for the processor's lifetime, so later records
            // reuse them without reopening the file.
            Values ??= ReadValues();
            foreach (var (name, value) in Values)
            {
                // Only fields whose element name exactly matches a key are set, and all other
                // fields are left as they are.
                var index = mapped.Meta.Elements.IndexOf(name);
                if (index >= 0)
                    mapped[index] = value;
            }

            RaiseTaskCompleted(TransformAndRunExpressions(mapped), false);
        }

        private Dictionary<string, object> ReadValues()
        {
            // The file is opened read-only and disposed once the values are copied out.
            using var document = PdfReader.Open(DocumentPath, PdfDocumentOpenMode.ReadOnly);
            var info = document.Info;
            return new Dictionary<string, object>
            {
                ["Title"] = info.Title,
                ["Author"] = info.Author,
                ["Subject"] = info.Subject,
                ["Keywords"] = info.Keywords,
                ["Creator"] = info.Creator,
                ["Producer"] = info.Producer,
                ["CreationDate"] = info.CreationDate,
                ["ModificationDate"] = info.ModificationDate,
                ["PageCount"] = document.PageCount
            };
        }
    }
}
