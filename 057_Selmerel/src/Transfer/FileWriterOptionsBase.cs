/*
 * Adds the settings shared by every writer that produces a file: encoding and byte order mark,
 * headers, trace entries, append mode, text written after open and before close, and the
 * destination path. The path is held as a FilePath in FilePathResolved, and the FilePath string
 * property is only a view onto it.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Common options for all writers that write to a file.
    /// </summary>
    public class FileWriterOptionsBase : WriterOptions
    {
        [XmlAttribute]
        public bool OmitBOM;

        /// <summary>
        /// Defaults to the web name of UTF-8, "utf-8".
        /// </summary>
        [XmlAttribute]
        public string Encoding = System.Text.Encoding.UTF8.WebName;

        [XmlAttribute]
        public bool MaintainOriginalSequenceForWriting = true;

        [XmlAttribute]
        public bool FirstRowContainsHeaders { get; set; } = true;

        public bool WriteTraceEntries { get; set; } = true;

        public string VectorSeparator { get; set; } = ";";

        public FilePath FilePathResolved { get; set; } = new FilePath();

        public FileWriterOptionsBase()
        {
        }

        public FileWriterOptionsBase(WriterOptions source) : base(source)
        {
            if (source is not FileWriterOptionsBase fileSource)
            {
                return;
            }

            // A new FilePath is built from the source's, so the two options do not share one path
            // object.
            FilePathResolved = new FilePath(fileSource.FilePathResolved);
            Encoding = fileSource.Encoding;
            Append = fileSource.Append;
            MaintainOriginalSequenceForWriting = fileSource.MaintainOriginalSequenceForWriting;
        }

        [XmlAttribute]
        public string WriteAfterOpen { get; set; }

        [XmlAttribute]
        public string WriteBeforeClose { get; set; }

        public string BooleanTrueValue { get; set; }

        public string BooleanFalseValue { get; set; }

        [XmlAttribute]
        public string FilePath
        {
            get => FilePathResolved.UncPath;
            // Setting the string passes it to SetPath on the existing FilePathResolved, which is
            // also how a path read from the XML attribute reaches the resolved path.
            set => FilePathResolved.SetPath(value, true);
        }

        [XmlAttribute]
        public bool Append { get; set; }
    }
}
