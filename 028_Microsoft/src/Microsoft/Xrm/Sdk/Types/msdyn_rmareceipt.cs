namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rmareceipt' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rmareceipt")]
	public partial class msdyn_rmareceipt : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rmareceipt";

		public msdyn_rmareceipt() :
				base(EntityLogicalName)
		{
		}
	}
}
