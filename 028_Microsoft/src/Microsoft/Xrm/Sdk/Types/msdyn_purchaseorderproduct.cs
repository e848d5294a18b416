namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseorderproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseorderproduct")]
	public partial class msdyn_purchaseorderproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseorderproduct";

		public msdyn_purchaseorderproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
