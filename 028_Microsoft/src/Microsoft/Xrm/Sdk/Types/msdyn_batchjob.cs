namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_batchjob' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_batchjob")]
	public partial class msdyn_batchjob : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_batchjob";

		public msdyn_batchjob() :
				base(EntityLogicalName)
		{
		}
	}
}
