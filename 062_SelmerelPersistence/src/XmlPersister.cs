/*
 * Writes objects or XML text to files and reads files back into objects of a given type, using
 * XmlConverter and CPFileStream. Conversion and I/O failures are rethrown as
 * CPObjectPersistenceException with a localized message, keeping the original error as the inner
 * exception.
 */
using Selmerel.Core;

namespace Selmerel.Persistence
{
    public class XmlPersister
    {
        public void SaveXml(object xml, string filePath)
        {
            string xmlText;
            try
            {
                xmlText = XmlConverter.ClassObjectToXml(xml, null, null);
            }
            catch (CPException ex)
            {
                throw new CPObjectPersistenceException(string.Format(Localization.Localizable.Messages.ErrorConvertingObjectToXml_P0.Text, ex.Message), ex);
            }

            // A string argument binds to the string overload, so this writes the converted text
            // instead of converting it again.
            SaveXml(xmlText, filePath);
        }

        public void SaveXml(string xml, string filePath)
        {
            try
            {
                // The writer is disposed before the stream, which flushes the text into the stream
                // first.
                using var outputStream = CPFileStream.CreateWrite(filePath);
                using var output = new System.IO.StreamWriter(outputStream);
                output.Write(xml);
            }
            catch (CPException ex)
            {
                // A CPException here reuses the conversion message, while an IOException gets the
                // file-writing message below.
                throw new CPObjectPersistenceException(string.Format(Localization.Localizable.Messages.ErrorConvertingObjectToXml_P0.Text, ex.Message), ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new CPObjectPersistenceException(string.Format(Localization.Localizable.Messages.ErrorXmlToFile_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Exceptions other than IOException and CPException pass through without being wrapped.
        /// </summary>
        public object LoadXmlFromFile(string filePath, System.Type type)
        {
            try
            {
                using var inputStream = CPFileStream.CreateRead(filePath);
                return XmlConverter.XmlToClassObject(inputStream, type);
            }
            catch (System.IO.IOException ex)
            {
                throw new CPObjectPersistenceException(string.Format(Localization.Localizable.Messages.ErrorReadingXMLFromFile_P0.Text, ex.Message), ex);
            }
            catch (CPException ex)
            {
                throw new CPObjectPersistenceException(string.Format(Localization.Localizable.Messages.ErrorReadingXMLFromFile_P0.Text, ex.Message), ex);
            }
        }
    }
}
