namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rmareceiptproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rmareceiptproduct")]
	public partial class msdyn_rmareceiptproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rmareceiptproduct";

		public msdyn_rmareceiptproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
