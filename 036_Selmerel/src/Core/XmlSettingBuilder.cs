/*
 * Builds XML writer and reader settings with character checking turned off. Writer settings indent
 * output, omit the XML declaration, leave the underlying output open when the writer is disposed,
 * and require a full document. An encoding name, if given, is resolved through
 * Encoding.GetEncoding.
 */
using System.Text;
using System.Xml;

namespace Selmerel.Core
{
    internal class XmlSettingBuilder
    {
        public static XmlWriterSettings BuildWriterSettings(string encoding)
        {
            XmlWriterSettings setting;

			setting = new XmlWriterSettings();

			if (encoding != null)
            {
                // An unrecognized encoding name makes GetEncoding throw.
                setting.Encoding = Encoding.GetEncoding(encoding);
            }

			setting.Indent = true;
			setting.CloseOutput = false;
			setting.ConformanceLevel = ConformanceLevel.Document;
            setting.OmitXmlDeclaration = true;
            setting.CheckCharacters = false;
			
            return setting;
        }

        public static XmlWriterSettings BuilderWriterSettings()
        {
            return BuildWriterSettings(null);
        }

        public static XmlReaderSettings BuilderReaderSettings()
        {
            var settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            // Whitespace-only nodes are skipped while reading.
            settings.IgnoreWhitespace = true;
            return settings;
        }
    }
}
