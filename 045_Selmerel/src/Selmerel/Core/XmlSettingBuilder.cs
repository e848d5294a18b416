/*
 * Builds XmlWriter and XmlReader settings: indented output without a declaration that leaves the
 * underlying stream open, and a reader that drops whitespace. Both skip character checks.
 */
using System.Text;
using System.Xml;

namespace Selmerel.Core;

internal class XmlSettingBuilder
{
    public static XmlWriterSettings BuildWriterSettings(string encoding)
    {
        var writerSettings = new XmlWriterSettings();

        writerSettings = new XmlWriterSettings();

        if (encoding != null)
        {
            // Encoding.GetEncoding takes a name such as utf-8 and throws ArgumentException for an
            // unknown one; with null the settings keep their default UTF-8.
            writerSettings.Encoding = Encoding.GetEncoding(encoding);
        }

        writerSettings.Indent = true;
        writerSettings.CloseOutput = false;
        writerSettings.ConformanceLevel = ConformanceLevel.Document;
        writerSettings.OmitXmlDeclaration = true;
        writerSettings.CheckCharacters = false;

        return writerSettings;
    }

    public static XmlWriterSettings BuilderWriterSettings()
    {
        return BuildWriterSettings(null);
    }

    public static XmlReaderSettings BuilderReaderSettings()
    {
        return new XmlReaderSettings()
            {
                CheckCharacters = false,
                IgnoreWhitespace = true,
            };
    }
}
