using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Reads a WSDL document into its services, each with its ports, their addresses and the
    /// operations the port's binding offers.
    /// </summary>
    public class WSDLParser
    {
        public List<WSDLServiceType> Parse(Stream stream)
        {
            using var reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore };
            return Parse(ServiceDescription.Read(reader));
        }

        public List<WSDLServiceType> Parse(string filePath)
        {
            // DTDs are ignored while the WSDL is parsed.
            using var reader = new XmlTextReader(filePath) { DtdProcessing = DtdProcessing.Ignore };
            return Parse(ServiceDescription.Read(reader));
        }

        private static List<WSDLServiceType> Parse(ServiceDescription description)
        {
            var schemas = new XmlSchemaSet();
            foreach (XmlSchema schema in description.Types.Schemas)
                schemas.Add(schema);
            schemas.Compile();

            return description.Services.Cast<System.Web.Services.Description.Service>()
                .Select(service => new WSDLServiceType
                {
                    Name = service.Name,
                    Ports = service.Ports.Cast<Port>().Select(port => CreatePort(description, schemas, port)).ToList()
                })
                .ToList();
        }

        private static PortWSDL CreatePort(ServiceDescription description, XmlSchemaSet schemas, Port port)
        {
            var portWsdl = new PortWSDL
            {
                Name = port.Name,
                // Soap12AddressBinding derives from SoapAddressBinding.
                Address = (port.Extensions.Find(typeof(SoapAddressBinding)) as SoapAddressBinding)?.Location
                          ?? (port.Extensions.Find(typeof(HttpAddressBinding)) as HttpAddressBinding)?.Location,
                Operations = new List<OperationWSDL>()
            };

            var binding = description.Bindings[port.Binding.Name];
            var portType = binding == null ? null : description.PortTypes[binding.Type.Name];
            if (portType == null)
                return portWsdl;

            var httpBinding = binding.Extensions.Find(typeof(HttpBinding)) as HttpBinding;
            var resource = portWsdl.Address == null ? null : portWsdl.Resource;

            foreach (OperationBinding operationBinding in binding.Operations)
            {
                var operation = portType.Operations.Cast<Operation>().FirstOrDefault(item => item.Name == operationBinding.Name);
                if (operation == null)
                    continue;

                var soapAction = (operationBinding.Extensions.Find(typeof(SoapOperationBinding)) as SoapOperationBinding)?.SoapAction;
                var httpLocation = (operationBinding.Extensions.Find(typeof(HttpOperationBinding)) as HttpOperationBinding)?.Location;
                var inputMessage = GetMessage(description, operation.Messages.Input);
                var outputMessage = GetMessage(description, operation.Messages.Output);

                var operationWsdl = new OperationWSDL
                {
                    Name = operation.Name,
                    Description = operation.Documentation,
                    ActionUrl = httpBinding != null ? httpLocation : soapAction,
                    Resource = httpBinding != null ? resource + httpLocation : resource,
                    HttpVerb = httpBinding?.Verb ?? "POST",
                    InputContentType = httpBinding != null ? "application/x-www-form-urlencoded" : "text/xml",
                    Schemas = schemas,
                    InputElement = inputMessage?.Parts.Count > 0 ? inputMessage.Parts[0].Element : null,
                    OutputElement = outputMessage?.Parts.Count > 0 ? outputMessage.Parts[0].Element : null,
                };

                if (httpBinding == null)
                {
                    operationWsdl.RawInput = OperationWSDL.BuildRawInput(schemas, operationWsdl.InputElement);
                    if (!string.IsNullOrEmpty(soapAction))
                        operationWsdl.Parameters.Add(new WSDLParameter("SOAPAction", "string", soapAction, OperationBody.HeaderParameter));
                }
                else if (inputMessage != null)
                {
                    // HTTP GET parts go in the query, HTTP POST parts in the url-encoded body.
                    var location = httpBinding.Verb == "GET" ? OperationBody.QueryParameter : OperationBody.UrlEncodedParametersBody;
                    foreach (MessagePart part in inputMessage.Parts)
                        operationWsdl.Parameters.Add(new WSDLParameter(part.Name, part.Type?.Name ?? "string", null, location));
                }

                portWsdl.Operations.Add(operationWsdl);
            }

            return portWsdl;
        }

        private static Message GetMessage(ServiceDescription description, OperationMessage operationMessage)
        {
            return operationMessage == null ? null : description.Messages[operationMessage.Message.Name];
        }
    }
}
