// Stand-in for the GemBox.Document library (which no registry serves): reads a DOCX body into
// paragraphs, tables and runs through the Open XML SDK.
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GemBox.Document
{
    internal static class DocxText
    {
        public static void Read(Stream stream, Element document)
        {
            using var package = WordprocessingDocument.Open(stream, false);
            var body = package.MainDocumentPart?.Document?.Body;
            if (body != null)
                ReadBlocks(body, document);
        }

        /// <summary>Paragraphs and tables of a body or table cell; content controls are looked into.</summary>
        private static void ReadBlocks(OpenXmlElement container, Element parent)
        {
            foreach (var child in container.ChildElements)
            {
                switch (child)
                {
                    case W.Paragraph paragraph:
                        ReadParagraph(paragraph, parent.Add(new Element(ElementType.Paragraph)));
                        break;
                    case W.Table table:
                        ReadTable(table, parent.Add(new Element(ElementType.Table)));
                        break;
                    case W.SdtBlock sdt:
                        if (sdt.SdtContentBlock != null)
                            ReadBlocks(sdt.SdtContentBlock, parent);
                        break;
                }
            }
        }

        private static void ReadTable(W.Table table, Element element)
        {
            foreach (var row in table.Elements<W.TableRow>())
            {
                var rowElement = element.Add(new Element(ElementType.TableRow));
                foreach (var cell in row.Elements<W.TableCell>())
                    ReadBlocks(cell, rowElement.Add(new Element(ElementType.TableCell)));
            }
        }

        /// <summary>The runs of the paragraph itself (also inside hyperlinks, insertions, fields), not those of text boxes in it.</summary>
        private static void ReadParagraph(W.Paragraph paragraph, Element element)
        {
            foreach (var run in paragraph.Descendants<W.Run>())
            {
                if (run.Ancestors<W.Paragraph>().First() != paragraph)
                    continue;

                var text = new StringBuilder();
                foreach (var part in run.ChildElements)
                {
                    if (part is W.Text t)
                        text.Append(t.Text);
                    else if (part is W.TabChar)
                        text.Append('\t');
                }
                if (text.Length > 0)
                    element.Add(new Run(text.ToString()));
            }
        }
    }
}
