/*
 * Holds the settings of a web service source item. Both its parameter (inbound) meta and its
 * outbound meta come from the WebServiceInfo, looked up by the item's Name, so replacing
 * ServiceInfo changes both. Paging settings (start index path, count path, maximum per call,
 * one-based flag) and the EOF and error condition texts are kept here as plain values.
 */
#region

using System;
using Selmerel.Core;
using Selmerel.Localization;
using WcfSamples.DynamicProxy;

#endregion

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("WebServiceSource")]
	public class DataflowItemDataSourceWebService : DataflowItemDataSource, IWebServiceCall, IHasVirtualModelEntityType
	{
		WebServiceInfo _ServiceInfo = new WebServiceInfo();
		
		/// <summary>
		/// Nothing is cached here: every read asks ServiceInfo again with the current Name.
		/// </summary>
		public override IMetaObject OutboundMeta => ServiceInfo.GetOutboundMeta(Name);

		public string InputStartIndexPath { get; set; }

		public string InputNumberToFetchPath { get; set; }

		public string MaximumReturnedPerCall { get; set; }

		public string EofCondition { get; set; }

		public string ErrorCondition { get; set; }

		public bool IsOneBased { get; set; }

		public override IMetaObject ParameterMeta => ServiceInfo.GetInboundMeta(Name);

		public WebServiceInfo ServiceInfo
		{
			get => _ServiceInfo;
			set => _ServiceInfo = value;
		}

		#region Public methods
		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			throw new NotImplementedException();
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
		   throw new NotImplementedException();
		}

		#endregion

		public DataflowItemDataSourceWebService()
		{
		}

		public void SetParameters(IDataObject paramObj)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Reports this item to the data model as a web service virtual entity.
		/// </summary>
		public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.WebService;
	}
}
