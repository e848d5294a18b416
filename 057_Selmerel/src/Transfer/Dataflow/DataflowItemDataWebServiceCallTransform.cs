/*
 * A transformation item that calls a web service method for each mapped record. Its inbound,
 * outbound and display meta are built lazily from the WebServiceInfo once a WSDL path is set, and
 * they stay cached until the designer reports a modification. GetPathUsage tells the designer
 * which paths under that meta map in, out or both ways. CreateProcessor hands the item to
 * WebServiceCallTransformProcessor at run time.
 */
#region

using System.Xml.Serialization;
using Selmerel.Core;
using WcfSamples.DynamicProxy;

#endregion

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("WebServiceTransformation")]
	public class DataflowItemDataWebServiceCallTransform : DataflowItemDataWithDualMeta, IWebServiceCall
	{
		IMetaObject _DisplayMeta;
		IMetaObject _InboundMeta;
		IMetaObject _OutboundMeta;

		WebServiceInfo _ServiceInfo = new WebServiceInfo();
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

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

		public WebServiceInfo ServiceInfo
		{
			get => _ServiceInfo;
			set => _ServiceInfo = value;
		}

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			// Clearing all three caches makes the next meta read rebuild them from the current
			// ServiceInfo.
			_OutboundMeta = _InboundMeta = _DisplayMeta = null;
		}

		void BUildMetasIfNecessary()
		{
			// _InboundMeta serves as the cache flag. While ServiceInfo or its WSDL path is missing
			// it stays null, so every meta read tries the build again and returns null.
			if (_InboundMeta != null)
			{
				return;
			}

			if (ServiceInfo == null || string.IsNullOrEmpty(ServiceInfo.WSDLPath))
			{
				return;
			}

			var MethodMeta = new MetaObject(Name);
			var NetInbound = (NetMetaObject) ServiceInfo.GetInboundMeta(Name);

			MetaObject Input = null;

			if (NetInbound != null)
			{
				Input = MetaObjectBuilder.Build(NetInbound, "Input");
			}
			else
			{
				// With no inbound service meta, an empty Input object still exists, so
				// GetPathUsage can always find its path.
				Input = new MetaObject("Input");
			}
			MethodMeta.Referenced.Add(Input);
			_InboundMeta = new MetaObject(Name);
			_InboundMeta.Referenced.Add(Input);

			var NetOutbound = (NetMetaObject) ServiceInfo.GetOutboundMeta(Name);
			if (NetOutbound != null)
			{
				var Output = MetaObjectBuilder.Build(NetOutbound, "Output");
				// An array-wrapper result is added to the method meta's Children; any other result
				// is added to Referenced.
				if (NetOutbound.IsArrayWrapper)
				{
					MethodMeta.Children.Add(Output);
				}
				else
				{
					MethodMeta.Referenced.Add(Output);
				}
				_OutboundMeta = new MetaObject(Name);
				if (Output != null && NetOutbound.IsArrayWrapper)
				{
					OutboundMeta.Children.Add(Output);
				}
				else if (Output != null)
				{
					_OutboundMeta.Referenced.Add(Output);
				}
			}

			_DisplayMeta = MethodMeta;

			// All three properties end up sharing MethodMeta: one object named after the item,
			// holding both Input and Output.
			_InboundMeta = _OutboundMeta = MethodMeta;
		}

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			var inPath = new ObjectPath(DisplayMeta, "Input");
			// Example: Input itself, or a field under it for which IsMessagePath is false, maps
			// both ways; the root meta maps neither way; paths outside Input, such as Output, are
			// outbound only; message paths under Input get None.
			if (inPath == path || (inPath.IsAncestorOf(path) && !IsMessagePath(path)))
			{
				return MetaUsage.Both;
			}

			if (path.Meta == DisplayMeta)
			{
				return MetaUsage.None;
			}

			if (!inPath.IsAncestorOf(path))
			{
				return MetaUsage.Outbound;
			}

			return MetaUsage.None;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new WebServiceCallTransformProcessor(context, this);
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);
		}
	}
}
