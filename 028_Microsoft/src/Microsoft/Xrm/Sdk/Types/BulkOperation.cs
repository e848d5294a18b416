namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bulkoperation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkoperation")]
	public partial class BulkOperation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bulkoperation";

		public BulkOperation() :
				base(EntityLogicalName)
		{
		}
	}
}
