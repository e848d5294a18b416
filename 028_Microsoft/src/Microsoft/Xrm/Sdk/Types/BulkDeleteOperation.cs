namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bulkdeleteoperation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkdeleteoperation")]
	public partial class BulkDeleteOperation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bulkdeleteoperation";

		public BulkDeleteOperation() :
				base(EntityLogicalName)
		{
		}
	}
}
