namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseorderreceiptproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseorderreceiptproduct")]
	public partial class msdyn_purchaseorderreceiptproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseorderreceiptproduct";

		public msdyn_purchaseorderreceiptproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
