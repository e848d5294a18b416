/*
 * Loads one WSDL document and answers design-time questions about it. It lists the bindings used
 * by its ports and the operations of a binding, and it gives an operation's SOAP action, a
 * binding's endpoint address, a schema and an operation's output element. Lookups by binding name
 * go through the whole collection, but port, service and schema lookups use only the first
 * description read.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Xml;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Collections.Specialized;
using System.Xml.Schema;

namespace Selmerel.Transfer
{
	class WsdlReader
	{
		readonly ServiceDescriptionCollection _Services = new();

		public WsdlReader(string url)
		{
			// DTDs in the document are ignored rather than processed, and the reader is disposed
			// once the description has been read.
			using var reader = new XmlTextReader(url) { DtdProcessing = DtdProcessing.Ignore };
			_Services.Add(ServiceDescription.Read(reader));
		}

		public string Url { get; set; }

		public List<XmlQualifiedName> GetAvailablePorts()
		{
			var serviceName = new List<XmlQualifiedName>();
			// A binding used by several ports appears once per port, so the list can hold
			// duplicates.
			foreach (System.Web.Services.Description.Service service in _Services[0].Services)
			foreach (Port port in service.Ports)
				serviceName.Add(port.Binding);
			return serviceName;
		}

		/// <summary>
		/// Returns the first port, across all services, whose binding name matches, or null if none
		/// does.
		/// </summary>
		Port GetPort(XmlQualifiedName bindingName)
		{
			foreach (System.Web.Services.Description.Service service in _Services[0].Services)
			foreach (Port port in service.Ports)
				if (port.Binding == bindingName)
					return port;
			return null;
		}

		public StringCollection GetAvailableOperations(XmlQualifiedName serviceName)
		{
			var operationNames = new StringCollection();
			var binding = _Services.GetBinding(serviceName);
			var portType = _Services.GetPortType(binding.Type);
			// The names come from the binding's operations, in the order the binding lists them.
			foreach (OperationBinding operationBinding in binding.Operations)
				operationNames.Add(operationBinding.Name);
			return operationNames;
		}

		OperationBinding GetOperation(XmlQualifiedName bindingName, string operationName)
		{
			var binding = _Services.GetBinding(bindingName);
			foreach (OperationBinding operationBinding in binding.Operations)
				if (operationBinding.Name == operationName)
					return operationBinding;
			return null;
		}

		public string GetSoapAction(XmlQualifiedName bindingName, string operationName)
		{
			if (bindingName == null || string.IsNullOrEmpty(operationName))
				return string.Empty;
			var operationBinding1 = GetOperation(bindingName, operationName);
			// An HTTP-only operation or an unknown name gives an empty action.
			var soapOperation =
				(SoapOperationBinding)operationBinding1?.Extensions.Find(typeof(SoapOperationBinding));
			return soapOperation?.SoapAction ?? string.Empty;
		}

		/// <summary>
		/// SOAP wins: a binding with a SoapBinding extension is Soap even if it also has HTTP.
		/// Otherwise HttpBinding verb POST gives HttpPost and GET gives HttpGet. Any other verb,
		/// including lowercase post, or no HTTP binding at all gives an empty string.
		/// </summary>
		string GetProtocol(Binding binding)
		{
			if (binding.Extensions.Find(typeof(SoapBinding)) != null)
				return "Soap";
			var httpBinding = (HttpBinding)binding.Extensions.Find(typeof(HttpBinding));
			if (httpBinding == null)
				return "";
			if (httpBinding.Verb == "POST")
				return "HttpPost";
			if (httpBinding.Verb == "GET")
				return "HttpGet";

			return "";
		}

		public XmlSchema GetSchema(XmlQualifiedName xmlQualifiedName, string p)
		{
			var x = new XmlSchemaSet(); //Merges multiple schemas together
			var schema = _Services[0].Types.Schemas[0];
			x.Add(schema);
			x.Compile();
			// The loop body always returns on its first pass, so only the first compiled schema is
			// examined. It is returned unless its namespace differs from the binding's and an
			// import matches the binding's namespace, in which case the imported schema is
			// returned.
			foreach (XmlSchema xsd in x.Schemas())
			{
				if (xsd.TargetNamespace != xmlQualifiedName.Namespace)
				{
					foreach (var include in xsd.Includes)
					{
						// Only imports are considered; a plain include or redefine is skipped.
						if (include is XmlSchemaImport import && import.Namespace == xmlQualifiedName.Namespace)
							return import.Schema;
					}
				}

				return xsd;
			}

			return null;
		}

		public string GetEndPoint(XmlQualifiedName bindingName)
		{
			var mbi = _Services.GetBinding(bindingName);
			var prot = GetProtocol(mbi);

			var p = GetPort(bindingName);

			// Both HTTP verbs read the HttpAddressBinding location; an unknown protocol gives an
			// empty string.
			switch (prot.ToUpper())
			{
				case "SOAP":
					return ((SoapAddressBinding)p.Extensions.Find(typeof(SoapAddressBinding)))
						.Location;
				case "HTTPGET":
					return ((HttpAddressBinding)p.Extensions.Find(typeof(HttpAddressBinding)))
						.Location;
				case "HTTPPOST":
					return ((HttpAddressBinding)p.Extensions.Find(typeof(HttpAddressBinding)))
						.Location;
			}

			return "";
		}

		public XmlQualifiedName GetOutputMessageElement(XmlQualifiedName serviceName, string operationName)
		{
			var binding = _Services.GetBinding(serviceName);
			var bindingInfo = _Services.GetPortType(binding.Type);
			foreach (Operation operation in bindingInfo.Operations)
				if (operation.Name == operationName)
				{
					var message = _Services.GetMessage(operation.Messages.Output.Message);
					// Only the first part of the output message is used, and its element name is
					// returned.
					return message.Parts[0].Element;
				}

			return null;
		}
	}
}
