/*
 * Options for reading Cobol data: resolved copybook and source paths, user attributes, encoding,
 * record delimiter and parsing flags. The copy constructor carries all of these over on top of the
 * base options.
 */
using Selmerel.Core;
using Selmerel.Transfer.Cobol;
using System.Text;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class CobolReaderOptions : ReaderOptions
    {
        public FilePath CopybookFilePathResolved { get; set; } = new FilePath();

        public FilePath SourceFilePathResolved { get; set; } = new FilePath();

        public CobolUserAttributeList UserAttributes { get; set; } = new CobolUserAttributeList();

        public CobolReaderOptions()
        {
        }

        public CobolReaderOptions(CobolReaderOptions options) : base(options)
        {
            // The paths are rebuilt as new FilePath objects from the source's paths, so the two
            // option sets hold separate path objects.
            CopybookFilePathResolved = new FilePath(options.CopybookFilePathResolved);
            SourceFilePathResolved = new FilePath(options.SourceFilePathResolved);
            UserAttributes = options.UserAttributes;
            SourceObject = options.SourceObject;
            Encoding = options.Encoding;
            RecordDelimiter = options.RecordDelimiter;
            IgnoreLineNumbersAtStart = options.IgnoreLineNumbersAtStart;
            CompIsNibbles = options.CompIsNibbles;
            IsZoneDecimalSignExplicit = options.IsZoneDecimalSignExplicit;
        }

        /// <summary>
        /// A public field serialized as an XML attribute. It defaults to the UTF-8 web name, which
        /// Encoding.GetEncoding accepts.
        /// </summary>
        [XmlAttribute] public string Encoding = System.Text.Encoding.UTF8.WebName;

        [XmlAttribute] public string RecordDelimiter { get; set; }

        public string SourceObject { get; set; }

        public bool IgnoreLineNumbersAtStart { get; set; }

        public bool CompIsNibbles { get; set; }

        public bool IsZoneDecimalSignExplicit { get; set; }
    }
}
