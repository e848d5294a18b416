namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bulkoperationlog' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkoperationlog")]
	public partial class BulkOperationLog : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bulkoperationlog";

		public BulkOperationLog() :
				base(EntityLogicalName)
		{
		}
	}
}
