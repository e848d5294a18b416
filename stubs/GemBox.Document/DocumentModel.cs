// Stand-in for the GemBox.Document library (which no registry serves): a document read into an element
// tree of paragraphs, tables and runs. DOCX is read through the Open XML SDK, RTF by a plain reading of
// its control words (RtfText.cs); the binary Word 97-2003 (.doc) format throws NotSupportedException.
using System;
using System.IO;
using System.Text;

namespace GemBox.Document
{
    public sealed class DocumentModel : Element
    {
        private DocumentModel()
            : base(ElementType.DocumentModel)
        {
        }

        /// <summary>Loads a document whose format is told by its first bytes (zip: DOCX, "{\rtf": RTF).</summary>
        public static DocumentModel Load(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;

            var bytes = copy.GetBuffer();
            var length = copy.Length;
            var document = new DocumentModel();
            if (length >= 4 && bytes[0] == 0x50 && bytes[1] == 0x4B && bytes[2] == 0x03 && bytes[3] == 0x04)
            {
                DocxText.Read(copy, document);
                return document;
            }
            if (length >= 5 && Encoding.ASCII.GetString(bytes, 0, 5) == @"{\rtf")
            {
                RtfText.Read(Encoding.Latin1.GetString(bytes, 0, (int)length), document);
                return document;
            }
            if (length >= 8 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
                throw new NotSupportedException(
                    "The binary Word 97-2003 (.doc) format is not supported by this GemBox.Document stand-in; save the document as .docx or .rtf.");
            throw new InvalidDataException("The stream does not hold a DOCX or RTF document.");
        }
    }

    /// <summary>Licensing of the outside document library; the stand-in needs no key and has no free limit.</summary>
    public static class ComponentInfo
    {
        public static void SetLicense(string serialKey)
        {
        }

        /// <summary>Never raised: the stand-in has no free limit.</summary>
        public static event EventHandler<FreeLimitEventArgs> FreeLimitReached
        {
            add { }
            remove { }
        }
    }

    public sealed class FreeLimitEventArgs : EventArgs
    {
        public FreeLimitReachedAction FreeLimitReachedAction { get; set; }
    }

    public enum FreeLimitReachedAction
    {
        ContinueAsTrial,
    }
}
