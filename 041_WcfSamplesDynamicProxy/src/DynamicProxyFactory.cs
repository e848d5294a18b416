using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using Binding = System.Web.Services.Description.Binding;
using Message = System.Web.Services.Description.Message;
using ServiceDescription = System.Web.Services.Description.ServiceDescription;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Reads a WSDL (a file or an http(s) address, with the WSDLs and schemas it imports) and
    /// makes one endpoint per SOAP 1.1 or 1.2 port over http(s); <see cref="GetProxy"/> gives a
    /// <see cref="DynamicProxy"/> that calls the port's operations by posting SOAP envelopes.
    /// </summary>
    public class DynamicProxyFactory
    {
        const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        const string HttpTransport = "http://schemas.xmlsoap.org/soap/http";

        private readonly List<ServiceDescription> _Descriptions = new List<ServiceDescription>();
        private readonly List<XmlSchema> _Schemas = new List<XmlSchema>();
        private readonly HashSet<string> _Loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ServiceEndpoint> _Endpoints = new List<ServiceEndpoint>();
        private readonly Dictionary<ServiceEndpoint, SoapServiceType> _Types = new Dictionary<ServiceEndpoint, SoapServiceType>();
        private readonly List<MetadataConversionError> _ImportErrors = new List<MetadataConversionError>();

        public DynamicProxyFactory(string wsdlUri, DynamicProxyFactoryOptions options)
        {
            var uri = Uri.TryCreate(wsdlUri, UriKind.Absolute, out var absolute)
                ? absolute
                : new Uri(Path.GetFullPath(wsdlUri));

            LoadDescription(uri);
            ImportEndpoints();

            if (options != null && options.Strict && _ImportErrors.Any(error => !error.IsWarning))
                throw new DynamicProxyException("There was an error importing the metadata of " + wsdlUri + ".", _ImportErrors);
        }

        public IEnumerable<ServiceEndpoint> Endpoints => _Endpoints;

        public IEnumerable<MetadataConversionError> MetadataImportErrors => _ImportErrors;

        public ServiceEndpoint GetEndpoint(string endpointName)
        {
            var endpoint = _Endpoints.FirstOrDefault(ep => ep.Name == endpointName);
            if (endpoint == null)
                throw new ArgumentException("The WSDL has no endpoint named " + endpointName + ".", nameof(endpointName));
            return endpoint;
        }

        public DynamicProxy GetProxy(string endpointName, DynamicProxyBindingOptions options)
        {
            var endpoint = GetEndpoint(endpointName);
            return new DynamicProxy(_Types[endpoint], endpoint, options);
        }

        #region Reading the metadata

        private static Stream Open(Uri uri)
        {
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new NotSupportedException("Metadata can only be read from a file or an http(s) address, not from " + uri + ".");

            try
            {
                using var client = new HttpClient();
                return new MemoryStream(client.GetByteArrayAsync(uri).GetAwaiter().GetResult());
            }
            catch (HttpRequestException ex)
            {
                throw new WebException(ex.Message, ex);
            }
        }

        private void LoadDescription(Uri uri)
        {
            if (!_Loaded.Add(uri.AbsoluteUri))
                return;

            ServiceDescription description;
            using (var stream = Open(uri))
                description = ServiceDescription.Read(stream);
            _Descriptions.Add(description);

            foreach (XmlSchema schema in description.Types.Schemas)
                AddSchema(schema, uri);

            foreach (Import import in description.Imports)
            {
                if (string.IsNullOrEmpty(import.Location))
                    continue;
                try
                {
                    LoadDescription(new Uri(uri, import.Location));
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    _ImportErrors.Add(new MetadataConversionError("Could not read the WSDL import " + import.Location + ": " + ex.Message));
                }
            }
        }

        private void AddSchema(XmlSchema schema, Uri baseUri)
        {
            _Schemas.Add(schema);

            foreach (XmlSchemaExternal external in schema.Includes)
            {
                if (string.IsNullOrEmpty(external.SchemaLocation))
                    continue;

                var uri = new Uri(baseUri, external.SchemaLocation);
                if (!_Loaded.Add(uri.AbsoluteUri))
                    continue;
                try
                {
                    XmlSchema imported;
                    using (var stream = Open(uri))
                        imported = XmlSchema.Read(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }), null);
                    // An included schema takes the target namespace of the schema including it.
                    if (external is XmlSchemaInclude && string.IsNullOrEmpty(imported.TargetNamespace))
                        imported.TargetNamespace = schema.TargetNamespace;
                    AddSchema(imported, uri);
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    _ImportErrors.Add(new MetadataConversionError("Could not read the schema " + external.SchemaLocation + ": " + ex.Message));
                }
            }
        }

        private T Find<T>(XmlQualifiedName name, Func<ServiceDescription, IEnumerable<T>> items, Func<T, string> itemName, string kind)
        {
            foreach (var description in _Descriptions.Where(d => (d.TargetNamespace ?? string.Empty) == name.Namespace))
                foreach (var item in items(description))
                    if (itemName(item) == name.Name)
                        return item;

            throw new InvalidDataException("The WSDL defines no " + kind + " " + name + ".");
        }

        private (XmlSchemaElement element, XmlSchema schema) FindElement(XmlQualifiedName name)
        {
            foreach (var schema in _Schemas.Where(s => (s.TargetNamespace ?? string.Empty) == name.Namespace))
                foreach (var element in schema.Items.OfType<XmlSchemaElement>())
                    if (element.Name == name.Name)
                        return (element, schema);

            throw new InvalidDataException("The schemas of the WSDL define no element " + name + ".");
        }

        private XmlSchemaType FindType(XmlQualifiedName name)
        {
            return _Schemas.Where(s => (s.TargetNamespace ?? string.Empty) == name.Namespace)
                .SelectMany(s => s.Items.OfType<XmlSchemaType>())
                .FirstOrDefault(type => type.Name == name.Name);
        }

        /// <summary>
        /// A named simple type is reduced to the built-in type it restricts; other names stay.
        /// </summary>
        private XmlQualifiedName ToBuiltInType(XmlQualifiedName name)
        {
            for (int depth = 0; depth < 32 && name != null && !name.IsEmpty && name.Namespace != XmlSchemaNamespace; depth++)
            {
                if (!(FindType(name) is XmlSchemaSimpleType simple))
                    return name;
                name = simple.Content is XmlSchemaSimpleTypeRestriction restriction
                    ? restriction.BaseTypeName
                    : new XmlQualifiedName("string", XmlSchemaNamespace);
            }
            return name ?? XmlQualifiedName.Empty;
        }

        private XmlQualifiedName TypeOf(XmlSchemaElement element)
        {
            if (element.SchemaType is XmlSchemaSimpleType)
                return new XmlQualifiedName("string", XmlSchemaNamespace);
            if (element.SchemaType != null || element.MaxOccurs > 1)
                return XmlQualifiedName.Empty; // content is passed as XML
            return ToBuiltInType(element.SchemaTypeName);
        }

        /// <summary>
        /// The child elements of an element whose type is a plain sequence (or all) of elements,
        /// with the namespace each has in a message; null when the element is not such a wrapper.
        /// </summary>
        private List<(string name, string ns, XmlQualifiedName type)> GetWrappedChildren(XmlSchemaElement element, XmlSchema schema)
        {
            var complex = element.SchemaType as XmlSchemaComplexType
                          ?? (element.SchemaTypeName.IsEmpty ? null : FindType(element.SchemaTypeName) as XmlSchemaComplexType);
            if (complex == null || complex.ContentModel != null)
                return null;

            var children = new List<(string, string, XmlQualifiedName)>();
            if (complex.Particle == null)
                return children;
            if (!(complex.Particle is XmlSchemaGroupBase group) || complex.Particle is XmlSchemaChoice)
                return null;

            foreach (var item in group.Items)
            {
                if (!(item is XmlSchemaElement child))
                    return null;

                if (!child.RefName.IsEmpty)
                {
                    var referenced = FindElement(child.RefName).element;
                    children.Add((child.RefName.Name, child.RefName.Namespace, child.MaxOccurs > 1 ? XmlQualifiedName.Empty : TypeOf(referenced)));
                    continue;
                }

                bool qualified = child.Form == XmlSchemaForm.Qualified
                                 || child.Form == XmlSchemaForm.None && schema.ElementFormDefault == XmlSchemaForm.Qualified;
                children.Add((child.Name, qualified ? schema.TargetNamespace ?? string.Empty : string.Empty, TypeOf(child)));
            }
            return children;
        }

        #endregion

        #region Endpoints and operations

        private void ImportEndpoints()
        {
            foreach (var description in _Descriptions.ToList())
                foreach (Service service in description.Services)
                    foreach (Port port in service.Ports)
                    {
                        try
                        {
                            ImportPort(port);
                        }
                        catch (Exception ex) when (ex is InvalidDataException || ex is NotSupportedException || ex is UriFormatException)
                        {
                            _ImportErrors.Add(new MetadataConversionError("Port " + port.Name + ": " + ex.Message));
                        }
                    }
        }

        private void ImportPort(Port port)
        {
            if (!(port.Extensions.Find(typeof(SoapAddressBinding)) is SoapAddressBinding address))
            {
                _ImportErrors.Add(new MetadataConversionError("Port " + port.Name + " is not a SOAP port and is left out.", true));
                return;
            }

            var binding = Find(port.Binding, d => d.Bindings.Cast<Binding>(), b => b.Name, "binding");
            var soapBinding = binding.Extensions.Find(typeof(SoapBinding)) as SoapBinding;
            if (soapBinding == null)
                throw new InvalidDataException("The binding " + binding.Name + " is not a SOAP binding.");
            if (!string.IsNullOrEmpty(soapBinding.Transport) && soapBinding.Transport != HttpTransport)
                throw new NotSupportedException("The transport " + soapBinding.Transport + " is not supported; only SOAP over http(s) is.");

            var portType = Find(binding.Type, d => d.PortTypes.Cast<PortType>(), p => p.Name, "port type");
            var addressUri = new Uri(address.Location);
            bool https = addressUri.Scheme == Uri.UriSchemeHttps;

            System.ServiceModel.Channels.Binding wcfBinding = soapBinding is Soap12Binding
                ? new CustomBinding(
                    new TextMessageEncodingBindingElement(MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None), Encoding.UTF8),
                    https ? new HttpsTransportBindingElement() : new HttpTransportBindingElement())
                : new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            wcfBinding.Name = binding.Name;

            var contract = new ContractDescription(portType.Name, portType.ServiceDescription?.TargetNamespace);
            var endpoint = new ServiceEndpoint(contract, wcfBinding, new EndpointAddress(addressUri)) { Name = port.Name };
            var type = new SoapServiceType(port.Name);

            foreach (OperationBinding operationBinding in binding.Operations)
            {
                try
                {
                    ImportOperation(type, operationBinding, soapBinding, portType);
                    contract.Operations.Add(new OperationDescription(operationBinding.Name, contract));
                }
                catch (InvalidDataException ex)
                {
                    _ImportErrors.Add(new MetadataConversionError("Operation " + operationBinding.Name + " of port " + port.Name + ": " + ex.Message));
                }
            }

            _Endpoints.Add(endpoint);
            _Types[endpoint] = type;
        }

        private void ImportOperation(SoapServiceType type, OperationBinding operationBinding, SoapBinding soapBinding, PortType portType)
        {
            var operation = portType.Operations.Cast<Operation>().FirstOrDefault(op => op.Name == operationBinding.Name)
                            ?? throw new InvalidDataException("The port type " + portType.Name + " has no operation " + operationBinding.Name + ".");

            var soapOperation = operationBinding.Extensions.Find(typeof(SoapOperationBinding)) as SoapOperationBinding;
            var style = soapOperation != null && soapOperation.Style != SoapBindingStyle.Default ? soapOperation.Style : soapBinding.Style;
            bool rpc = style == SoapBindingStyle.Rpc;

            var method = type.AddOperation(operation.Name);
            method.SoapAction = soapOperation?.SoapAction ?? string.Empty;

            // Request
            var parameters = new List<SoapOperationParameter>();
            if (operation.Messages.Input != null)
            {
                var input = Find(operation.Messages.Input.Message, d => d.Messages.Cast<Message>(), m => m.Name, "message");
                var body = operationBinding.Input?.Extensions.Find(typeof(SoapBodyBinding)) as SoapBodyBinding;
                var parts = input.Parts.Cast<MessagePart>().ToList();

                if (rpc)
                {
                    method.RequestWrapper = new XmlQualifiedName(operation.Name, body?.Namespace ?? string.Empty);
                    foreach (var part in parts)
                        parameters.Add(new SoapOperationParameter(method, part.Name, string.Empty, PartType(part), parameters.Count));
                }
                else if (parts.Count == 1 && !parts[0].Element.IsEmpty
                         && GetWrappedChildren(FindElement(parts[0].Element).element, FindElement(parts[0].Element).schema) is { } children)
                {
                    method.RequestWrapper = parts[0].Element;
                    foreach (var child in children)
                        parameters.Add(new SoapOperationParameter(method, child.name, child.ns, child.type, parameters.Count));
                }
                else
                {
                    foreach (var part in parts)
                        parameters.Add(part.Element.IsEmpty
                            ? new SoapOperationParameter(method, part.Name, string.Empty, ToBuiltInType(part.Type), parameters.Count)
                            : new SoapOperationParameter(method, part.Element.Name, part.Element.Namespace, TypeOf(FindElement(part.Element).element), parameters.Count));
                }
            }
            method.SetParameters(parameters.ToArray());

            // Response
            if (operation.Messages.Output == null)
                return;

            var output = Find(operation.Messages.Output.Message, d => d.Messages.Cast<Message>(), m => m.Name, "message");
            var outParts = output.Parts.Cast<MessagePart>().ToList();
            List<XmlQualifiedName> results;

            if (rpc)
            {
                method.ResultIsWrapped = true;
                results = outParts.Select(PartType).ToList();
            }
            else if (outParts.Count == 1 && !outParts[0].Element.IsEmpty
                     && GetWrappedChildren(FindElement(outParts[0].Element).element, FindElement(outParts[0].Element).schema) is { } children)
            {
                method.ResultIsWrapped = true;
                results = children.Select(child => child.type).ToList();
            }
            else
            {
                method.ResultIsWrapped = false;
                results = outParts.Select(PartType).ToList();
            }

            if (results.Count == 0)
                return;

            // Several results are read together as the XML of the response element.
            method.ResultXsdType = results.Count == 1 ? results[0] : XmlQualifiedName.Empty;
            method.ResultType = results.Count == 1 ? SoapOperationParameter.GetClrType(results[0]) : typeof(string);
            if (results.Count > 1)
                method.ResultIsWrapped = true;
        }

        private XmlQualifiedName PartType(MessagePart part)
        {
            return part.Element.IsEmpty ? ToBuiltInType(part.Type) : TypeOf(FindElement(part.Element).element);
        }

        #endregion
    }
}
