namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseorderreceipt' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseorderreceipt")]
	public partial class msdyn_purchaseorderreceipt : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseorderreceipt";

		public msdyn_purchaseorderreceipt() :
				base(EntityLogicalName)
		{
		}
	}
}
