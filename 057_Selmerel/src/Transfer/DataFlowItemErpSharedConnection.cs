/*
 * Describes an ERP connection kept as a shared flow resource. DbInfo starts out set to the ERPNext
 * data provider, and the item reports itself as a Resource template with the Erp shared-connection
 * type.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Represents the definition of an ERP Connection as shared resource.
	/// </summary>
	[FlowTemplateName("SharedErpConnection")]
	public class DataFlowItemErpSharedConnection : DataflowItemDataBase, IHasDbInfo
	{
		[ParameterContainer(11)]
		public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo
		{
			DataProvider = DataProviderType.ERP_Erpnext
		};

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

		public ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.Erp;
	}
}
