/*
 * Checks sample response text as JSON or XML, and turns an XML response into a data object. The
 * Read overloads chain from stream to XmlReader to text, and end in Read(string, IMetaObject),
 * which finds the meta's root reference and the top name. The response is parsed only when root
 * has referenced members. In that case a schema is inferred from the response itself, a meta tree
 * is built under the top name, references are stripped from the XML, and a record reader parses
 * it. The result is nested under root and then under the given meta; when root has no members or a
 * CPException is thrown, an empty root object is nested instead.
 */
using System.IO;
using System.Xml;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Rest
{
    public class ResponseTypeValidator
    {
        private readonly string _sampleText;
        private readonly RestFormatType _formatType;

        public ResponseTypeValidator(string sampleText, RestFormatType formatType)
        {
            _sampleText = sampleText;
            _formatType = formatType;
        }

        /// <summary>
        /// JSON text goes to JsonHelpers, and every other format type is checked as XML.
        /// </summary>
        public (bool isValid, string errorMessage) ValidateText()
        {
            return _formatType == RestFormatType.Json
                ? JsonHelpers.ValidateJson(_sampleText)
                : ValidateXml();
        }

        /// <summary>
        /// Null or empty text is invalid, with an empty message. Otherwise the text is loaded as an
        /// XElement, and an XmlException marks it invalid and supplies the message.
        /// </summary>
        private (bool isValid, string errorMessage) ValidateXml()
        {
            if (string.IsNullOrEmpty(_sampleText))
                return (false, string.Empty);

            var message = _sampleText;
            var isValid = true;

            TextReader textReader = new StringReader(_sampleText);

            try
            {
                System.Xml.Linq.XElement.Load(textReader);
            }
            catch (XmlException ex)
            {
                isValid = false;
                message = ex.Message;
            }
            finally
            {
                textReader.Close();
            }

            return (isValid, message);
        }
    }

    public class XmlDataReaderForSoup : IDataReaderRest
    {
        public IDataObject Read(Stream stream, IMetaObject obj)
        {
            using var xmlReader = XmlReader.Create(stream);

            return Read(xmlReader, obj);
        }

        public IDataObject Read(XmlReader responseTextXml, IMetaObject obj)
        {
            var xmlSchemeText = ReadXmlToString(responseTextXml);
            return Read(xmlSchemeText, obj);
        }

        /// <summary>
        /// Copies the reader's content, default attributes included, into a string. The inner
        /// XmlWriter is disposed first, so its output is flushed before the string is taken.
        /// </summary>
        private string ReadXmlToString(XmlReader reader)
        {
            using var schemeStringWriter = new StringWriter();
            using (var writer = XmlWriter.Create(schemeStringWriter))
            {
                writer.WriteNode(reader, true);
            }
            return schemeStringWriter.ToString();
        }

        /// <summary>
        /// The schema and the meta both come from this same XML, so the layout follows the response
        /// itself. The top element is looked up by topMetaName in the empty namespace.
        /// </summary>
        private IDataObject Read(string xmlString, string topMetaName)
        {
            var xmlLayout = BuildXmlLayout(xmlString);

            var typeLookup = new XmlPolymorphicTypeList();

            var xmlMetaObjectBuilder = new XmlMetaObjectBuilder(typeLookup) { AddInnerXmlNode = false };
            var meta = xmlMetaObjectBuilder.BuildWithString(xmlLayout.XmlSchemaText, new System.Xml.XmlQualifiedName(topMetaName), false);
            xmlLayout.TopMeta = meta;

            xmlLayout.ProcessSourcePaths(null);

            var cleanedXml = XmlParserForSOAP.RemoveReferencesFromXML(xmlString);
            
            return ParseXmlResponseToObject(xmlLayout, cleanedXml);
        }

        private IDataObject ParseXmlResponseToObject(XmlLayout xmlLayout, string cleanedXml)
        {
            using var xmlReader = XmlReader.Create(new StringReader(cleanedXml));
            using var recordReader = new XmlStringRecordReader(xmlLayout);

            recordReader.Open();

            return recordReader.Parse(xmlReader);
        }

        private XmlLayout BuildXmlLayout(string xmlString)
        {
            var xmlLayout = new XmlLayout {IsJson = false };

            var cleanedXml = XmlParserForSOAP.RemoveReferencesFromXML(xmlString);

            var xmlSchemaBuilder = new UiSupport.XmlSchemaBuilder();
            var xmlSchema = xmlSchemaBuilder.BuildFromXml(cleanedXml, false);

            var xmlSchemaText = Core.XmlConverter.GetXml(xmlSchema);
            
            xmlLayout.XmlSchemaText = xmlSchemaText;
            xmlLayout.XmlSchema = xmlSchema;

            return xmlLayout;
        }

        public IDataObject Read(string responseTextXml, IMetaObject meta)
        {
            var root = meta.GetReferencedAt(meta.GetReferencedIndex("root"));

            var topMetaName = GetOutputMetaTopName(meta);

            return BuildRespDataObject(responseTextXml, meta, root, topMetaName);
        }

        private IDataObject BuildRespDataObject(string responseTextXml, IMetaObject meta, IMetaObject root, string topMetaName)
        {
            try
            {
                var obj = new CDataObject(root);

                return obj.Referenced.Length == 0
                    ? DefaultResponseLayout(meta, obj) : BuildByParsingXmlResponse(responseTextXml, meta, topMetaName, obj);
            }
            catch (CPException)
            {
                // A CPException while parsing falls back to a fresh root object, so the caller
                // still gets the meta with root nested under it.
                return DefaultResponseLayout(meta, new CDataObject(root));
            }
        }

        private static IDataObject DefaultResponseLayout(IMetaObject meta, CDataObject obj)
        {
            var respObj = new CDataObject(meta);
            respObj.SetReferenced(obj, 0);

            return respObj;
        }

        private IDataObject BuildByParsingXmlResponse(string responseTextXml, IMetaObject meta, string topMetaName,
            CDataObject obj)
        {
            var respObj = Read(responseTextXml, topMetaName);

            obj.SetReferenced(respObj, 0);
            var respDataObject = new CDataObject(meta);
            respDataObject.SetReferenced(obj, 0);

            return respDataObject;
        }

        private string GetOutputMetaTopName(IMetaObject meta)
        {
            var topName = meta.GetTop().Name;

            // A blank or whitespace-only top name falls back to Body.
            return string.IsNullOrWhiteSpace(topName) ? "Body" : topName;
        }
    }
}
