/*
 * Describes a SOAP call as an XML layout by reading the WSDL named in ReaderOptions.FilePath.
 * Choosing a binding fills EndpointUrl, and choosing an operation fills OperationFullPath with its
 * SOAP action. BuildMetaObject turns the schema and output element of that binding and operation
 * into TopMeta. GetPortTypes and GetOperations list the choices available.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selmerel.Transfer
{
	/// <summary>
	///     Xml Conversion Layout for Soap/Appplication
	/// </summary>
	[Serializable]
	public class WebServiceLayout : XmlLayout
	{
		private string _Operation;
		private XmlQualifiedName _ServiceBinding;
		private string _EndpointUrl = @"http://services.example/wcf/test/Service1.svc";
		private string _OperationFullPath = "";
		private FilePath _ParameterInputPath = new();

		private string _XmlInputParameterText;

		private WsdlReader _WsdlReader;

		/// <summary>
		/// The reader is created on first use and then kept, so a later change to
		/// ReaderOptions.FilePath does not reread the WSDL. While the path is empty the reader
		/// stays null.
		/// </summary>
		[XmlIgnore]
		WsdlReader WsdlReader
		{
			get
			{
				if (_WsdlReader == null && !string.IsNullOrEmpty(ReaderOptions.FilePath))
					_WsdlReader = new WsdlReader(ReaderOptions.FilePath);

				return _WsdlReader;
			}
		}

		/// <summary>
		/// Set this before Operation, because the operation setter looks up its SOAP action under
		/// the current binding. With a null binding that lookup gives an empty action.
		/// </summary>
		public XmlQualifiedName ServiceBinding
		{
			get => _ServiceBinding;
			set
			{
				_ServiceBinding = value;
				EndpointUrl = value == null ? string.Empty : WsdlReader.GetEndPoint(value);
			}
		}

		public string Operation
		{
			get => _Operation;
			set
			{
				_Operation = value;
				if (string.IsNullOrEmpty(value))
					OperationFullPath = string.Empty;
				else
					OperationFullPath = WsdlReader.GetSoapAction(ServiceBinding, value);
			}
		}

		public string OperationFullPath
		{
			get => _OperationFullPath;
			set => _OperationFullPath = value;
		}

		public FilePath ParameterInputPath
		{
			get => _ParameterInputPath;
			set => _ParameterInputPath = value;
		}

		public string XmlInputParameterText
		{
			get => _XmlInputParameterText;
			set => _XmlInputParameterText = value;
		}

		public string EndpointUrl
		{
			get => _EndpointUrl;
			set => _EndpointUrl = value;
		}

		/// <summary>
		///     Builds the output meta object and the object layout before source transfer start
		/// </summary>
		/// <returns></returns>
		public override void BuildMetaObject(IFileContext context = null)
		{
			XmlSchema = WsdlReader.GetSchema(ServiceBinding, Operation);
			var elementXml = WsdlReader.GetOutputMessageElement(ServiceBinding, Operation);
			var builder = new XmlMetaObjectBuilder(new XmlPolymorphicTypeList());
			// The schema and the top element both come from ServiceBinding and Operation, so both
			// must be set before this call.
			TopMeta = builder.Build(XmlSchema, elementXml);
			builder.XmlSchema = XmlSchema;
			XmlSchemaText = builder.XmlSchemaText;
		}

		public List<XmlQualifiedName> GetPortTypes()
		{
			return WsdlReader.GetAvailablePorts();
		}

		public StringCollection GetOperations(XmlQualifiedName portType)
		{
			return WsdlReader.GetAvailableOperations(portType);
		}
	}
}
