/*
 * Supplies the metadata of a web-service call step in a dataflow. The inbound, outbound and
 * display meta objects are built together, on first access to any of them, from ServiceInfo. They
 * stay cached until the designer reports a change, and the next access rebuilds them. At run time
 * the step creates a WebServiceCallMapProcessor.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("WebServiceMap")]
	public class DataflowItemDataWebServiceCallMap : DataflowItemDataLookupMapBase, IWebServiceCall
	{


		public WebServiceInfo ServiceInfo { get; set; } = new ();

		private IMetaObject _DisplayMeta;
		private IMetaObject _InboundMeta;
		private IMetaObject _OutboundMeta;

		[XmlIgnore]
		public override IMetaObject OutboundMeta
		{
			get
			{
				BUildMetasIfNecessary();

				return _OutboundMeta;
			}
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
		public override IMetaObject DisplayMeta
		{
			get
			{
				BUildMetasIfNecessary();

				return _DisplayMeta;
			}
		}

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			// Clearing all three at once keeps them built from the same service description.
			_OutboundMeta = _InboundMeta = _DisplayMeta = null;
		}

		void BUildMetasIfNecessary()
		{
			// The cache counts as valid only while the inbound meta carries the step's current
			// Name, so renaming the step forces a rebuild.
			if (_InboundMeta != null && _InboundMeta.Name == Name)
				return;

			if (ServiceInfo == null || string.IsNullOrEmpty(ServiceInfo.WSDLPath))
				return;

			MetaObject
				obj = new MetaObject(Name);

			IMetaObject
				metaObject = null;

			// Any failure while reading the inbound meta is swallowed, and the three cached values
			// stay as they were.
			try
			{
				metaObject = ServiceInfo.GetInboundMeta(Name);
			}
			catch
			{
			}

			if (metaObject == null)
				return;

			MetaObject inmeta =
				MetaObjectBuilder.Build(metaObject, "Input");
			if (inmeta == null)
				return;

			obj.Referenced.Add(inmeta);

			var rawOutmeta = ServiceInfo.GetOutboundMeta(Name);
			var outmeta = rawOutmeta == null ? null :
				MetaObjectBuilder.Build(rawOutmeta, "Output");

			if (outmeta != null)
				obj.Referenced.Add(outmeta);

			var netMo = (NetMetaObject)rawOutmeta;

			_InboundMeta = new MetaObject(Name);
			_InboundMeta.Referenced.Add(inmeta);

			_OutboundMeta = new MetaObject(Name);

			// Reading OutboundMeta here does not rebuild, because _InboundMeta already carries the
			// current Name. An array wrapper's output is added as a child instead of a reference.
			if (netMo != null && netMo.IsArrayWrapper)
				OutboundMeta.Children.Add(outmeta);
			else if (outmeta != null)
				_OutboundMeta.Referenced.Add(outmeta);

			_DisplayMeta = obj;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context) =>
			new WebServiceCallMapProcessor(context, this);

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);
		}

		/// <summary>
		/// Every action role is refused for this step.
		/// </summary>
		public override bool IsActionRoleAllowed(FlowActionRole role)
		{
			return false;
		}

		[XmlIgnore]
		public override IMetaElement[] DetachedParameters => Array.Empty<IMetaElement>();

		public override DataType DetachedReturnDataType => DataType.Database;
	}
}
