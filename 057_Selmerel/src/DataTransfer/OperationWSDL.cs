using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Newtonsoft.Json;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// One operation of a WSDL port: its SOAP action or HTTP location, verb, input parameters and
    /// the schema elements of its input and output messages, from which the request and response
    /// body layouts are built.
    /// </summary>
    public class OperationWSDL
    {
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The SOAP action of the operation, or its HTTP location; operations are grouped by it.
        /// </summary>
        public string ActionUrl { get; set; }

        /// <summary>
        /// The resource part of the port address the operation is called on.
        /// </summary>
        public string Resource { get; set; }

        public string HttpVerb { get; set; } = "POST";
        public string InputContentType { get; set; } = "text/xml";

        /// <summary>
        /// A sample request: the SOAP envelope holding the input element and its child elements.
        /// </summary>
        public string RawInput { get; set; }

        public ParameterCollection Parameters { get; set; } = new ParameterCollection();

        [JsonIgnore] public XmlSchemaSet Schemas { get; set; }
        [JsonIgnore] public XmlQualifiedName InputElement { get; set; }
        [JsonIgnore] public XmlQualifiedName OutputElement { get; set; }

        public MetaObject GetInputBody() => BuildBody(InputElement);

        public MetaObject GetOutputBody() => BuildBody(OutputElement);

        public RestParameterPropertiesList GetParams()
        {
            var list = new RestParameterPropertiesList();
            foreach (var parameter in Parameters)
            {
                list.Add(new RestParameterProperties
                {
                    Name = parameter.Name,
                    DataType = parameter.Type,
                    Value = parameter.DefaultValue,
                    ParameterType = parameter.LocationType,
                });
            }
            return list;
        }

        /// <summary>
        /// A "Body" meta holding the layout built from the message element's schema; null when the
        /// message names no schema element.
        /// </summary>
        private MetaObject BuildBody(XmlQualifiedName element)
        {
            if (element == null || element.IsEmpty || Schemas == null)
                return null;

            var schema = Schemas.Schemas(element.Namespace).Cast<XmlSchema>().FirstOrDefault();
            if (schema == null)
                return null;

            var builder = new XmlMetaObjectBuilder(new XmlPolymorphicTypeList());
            var meta = builder.Build(schema, element);
            if (meta == null)
                return null;

            var body = new MetaObject("Body");
            RestApiLayoutHelper.AddMeta(body, meta, meta.Name);
            return body;
        }

        /// <summary>
        /// Builds the sample SOAP 1.1 envelope of the input element, with one empty child per
        /// element of its sequence.
        /// </summary>
        internal static string BuildRawInput(XmlSchemaSet schemas, XmlQualifiedName element)
        {
            if (element == null || element.IsEmpty)
                return null;

            var sb = new StringBuilder();
            sb.AppendLine("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            sb.AppendLine("  <soap:Body>");
            sb.AppendLine($"    <{element.Name} xmlns=\"{element.Namespace}\">");
            if (schemas?.GlobalElements[element] is XmlSchemaElement schemaElement
                && schemaElement.ElementSchemaType is XmlSchemaComplexType complexType
                && complexType.ContentTypeParticle is XmlSchemaGroupBase group)
            {
                foreach (var child in group.Items.OfType<XmlSchemaElement>())
                    sb.AppendLine($"      <{child.QualifiedName.Name}></{child.QualifiedName.Name}>");
            }
            sb.AppendLine($"    </{element.Name}>");
            sb.AppendLine("  </soap:Body>");
            sb.Append("</soap:Envelope>");
            return sb.ToString();
        }
    }
}
