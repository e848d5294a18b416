/*
 * Holds an XML file path and the path of its schema file.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IXmlOptions
    {
        FilePath XmlFilePath { get; set; }

        FilePath XmlSchemaFilePath { get; set; }
    }
}
