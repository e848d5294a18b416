/*
 * Holds the settings for XML and JSON file output: root and object element names, the schema
 * source, pretty printing, and whether to omit the declaration or the root. The constructor sets
 * UTF-8, turns pretty printing on and creates an empty schema path.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class XmlWriterOptions : FileWriterOptionsBase, IXmlOptions
    {
        public string RootElement = "Root";

        public SchemaOption SchemaOption = SchemaOption.GenerateFromSource;

        public XmlWriterOptions()
        {
            Encoding = System.Text.Encoding.UTF8.WebName;

            PrettyPrint = true;
            XmlSchemaFilePath = new FilePath();
        }

        public bool PrettyPrint { get; set; }

        public bool OmitXMLDeclaration { get; set; }

        public bool OmitRoot { get; set; }

        public string? ObjectElement { get; set; }

        public FieldToXmlConversion FieldToXmlConversion { get; set; }

        public FilePath? XmlSchemaFilePath { get; set; }

        [XmlIgnore]
        public FilePath? XmlFilePath
        {
            // XmlFilePath is another name for FilePathResolved and is excluded from XML
            // serialization.
            get => FilePathResolved;
            set => FilePathResolved = value;
        }
    }
}
