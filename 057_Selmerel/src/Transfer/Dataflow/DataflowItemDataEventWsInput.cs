/*
 * Exposes a web-service input event whose outbound metadata is the request shape that the WSDL
 * declares for this item's name, so downstream steps receive the incoming call's data; at run time
 * it only creates a NullSetProcessor listener.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("WSInput")]
	public class DataflowItemDataEventWsInput : DataflowItemDataEventBase, IWebServiceCall
	{
		private IMetaObject _OutboundMeta;
		private string _MetaName;
		private string _MetaWsdlPath;
		
		public WebServiceInfo ServiceInfo { get; set; } = new ();

		protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

		public override IMetaObject InboundMeta => null;

        [XmlIgnore]
		public override IMetaObject OutboundMeta
		{
			get 
			{
				BUildMetasIfNecessary();
				return _OutboundMeta;
			}
		}

		public override IMetaObject DisplayMeta => OutboundMeta;
		
		protected override IProcessor CreateEventListener(DataflowRuntimeContext context)
		{
			return new NullSetProcessor(Name);
		}

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			return MetaUsage.Outbound;
		}

		public override bool CanAddElement(string objectPath)
		{
			return false;
		}

		void BUildMetasIfNecessary()
		{
			// The cache is reused only while both the name and the WSDL path match the ones it was
			// built from, so renaming or repointing the item rebuilds it on the next access.
			if (_OutboundMeta != null && _MetaName == Name && _MetaWsdlPath == ServiceInfo?.WSDLPath)
				return;
			_OutboundMeta = null;

			if (string.IsNullOrEmpty(ServiceInfo?.WSDLPath))
				return;
				
			var meta = MetaObjectBuilder.Build(ServiceInfo.GetInboundMeta(Name), "Input");
			meta.Name = Name;
			_MetaName = Name;
			_MetaWsdlPath = ServiceInfo.WSDLPath;
			_OutboundMeta = meta;
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
		}
	}

}
