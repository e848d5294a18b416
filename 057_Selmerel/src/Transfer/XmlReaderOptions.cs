/*
 * Adds XML schema validation settings to the file reader options. XmlFilePath and
 * XmlSchemaFilePath are unserialized aliases for FilePathResolved and SchemaFilePathResolved, and
 * SchemaFilePath exposes the schema path as a string, so every form reads and writes the same
 * objects.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    public class XmlReaderOptions : FileReaderOptions, IXmlOptions
    {
        public FilePath SchemaFilePathResolved { get; set; } = new();

        public XmlValidationType ValidationType { get; set; } = XmlValidationType.None;

        public XmlReaderOptions()
        {
        }

        public XmlReaderOptions(XmlReaderOptions other): base(other)
        {
            // The schema FilePath object is assigned rather than rebuilt, so both options share
            // it.
            SchemaFilePathResolved = other.SchemaFilePathResolved;
            ValidationType = other.ValidationType;
            SchemaSource = other.SchemaSource;
        }

        public string SchemaFilePath
        {
            get => SchemaFilePathResolved.Path;
            set => SchemaFilePathResolved.Path = value;
        }

        public SchemaSource SchemaSource { get; set; }

        [XmlIgnore]
        public FilePath XmlFilePath
        {
            get => FilePathResolved;
            set => FilePathResolved = value;
        }

        [XmlIgnore]
        public FilePath XmlSchemaFilePath
        {
            get => SchemaFilePathResolved;
            set => SchemaFilePathResolved = value;
        }
    }
}
