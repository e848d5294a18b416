/*
 * Describes a dataflow destination that sends records to a web service defined by a WSDL, and
 * derives its metadata from that service. The metadata is built lazily on first access to
 * InboundMeta, DisplayMeta or BuildMetaObjects, and it stays cached until ActionModified clears
 * it. OutboundMeta returns the same object as InboundMeta. At run time, CreateProcessor hands this
 * item to a WebServiceDestinationCallProcessor.
 */
using System.Net.Security;
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("WebServiceDest")]
	public class DataflowItemDataDestinationWebService : DataflowItemDataDestination, IWebServiceCall
	{
		WebServiceInfo _ServiceInfo = new WebServiceInfo();
		private IMetaObject _DisplayMeta;
		private IMetaObject _InboundMeta;
		
		static DataflowItemDataDestinationWebService()
		{
			// Runs once for this type and replaces the process-wide callback, so every
			// ServicePointManager-based connection accepts a server certificate only when there
			// are no SSL policy errors.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
		}

		[XmlIgnore]
		public override IMetaObject InboundMeta
		{
			get
			{
				BUildMetasIfNecessary();
				return _InboundMeta;
			}
		}

		[XmlIgnore]
		public override IMetaObject OutboundMeta
		{
			get
			{
				return InboundMeta;
			}
		}

		[XmlIgnore]
		public override IMetaObject DisplayMeta
		{
			get
			{
				BUildMetasIfNecessary();
				return _DisplayMeta;
			}
		}

		public WebServiceInfo ServiceInfo
		{
			get { return _ServiceInfo; }
			set { _ServiceInfo = value; }
		}

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
			_InboundMeta = null;
			_DisplayMeta = null;
        }

		void BUildMetasIfNecessary()
		{
			if (_InboundMeta != null)
				return;

			// Without a WSDL path, both caches stay null, so the next access tries again instead
			// of caching an empty result.
			if (ServiceInfo == null || string.IsNullOrEmpty(ServiceInfo.WSDLPath))
				return;

			var outmeta = new MetaObject(Name);

			NetMetaObject inboundType = (NetMetaObject)ServiceInfo.GetInboundMeta(Name);
			MetaObject inboundMeta = null;
			
			if (inboundType != null)
			{
				inboundMeta = MetaObjectBuilder.Build(inboundType, "Input");
			}
			else
			{
				inboundMeta = new MetaObject("Input");
			}

			outmeta.Referenced.Add(inboundMeta);

			NetMetaObject outboundType = (NetMetaObject)ServiceInfo.GetOutboundMeta(Name);
			MetaObject outboundMeta = null;

			if (outboundType != null)
			{
				outboundMeta = MetaObjectBuilder.Build(outboundType, "Output");

				// An array-wrapper response is added as a child collection and any other response
				// as a single referenced object; with no response type, the display meta holds
				// only the Input part.
				if (outboundType.IsArrayWrapper)
					outmeta.Children.Add(outboundMeta);
				else
					outmeta.Referenced.Add(outboundMeta);
			}

			// The inbound meta references the same Input object as the display meta, wrapped in a
			// separate root with the item's name.
			_InboundMeta = new MetaObject(Name);
			_InboundMeta.Referenced.Add(inboundMeta);
			_DisplayMeta = outmeta;
		}
		
		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			return GetSingleInputMultiOutputPathUsage(path);
		}
		
		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new WebServiceDestinationCallProcessor(context, this);
		}

		internal void BuildMetaObjects()
		{
			BUildMetasIfNecessary();
		}
    }
}
