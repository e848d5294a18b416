namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_inventoryadjustmentproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_inventoryadjustmentproduct")]
	public partial class msdyn_inventoryadjustmentproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_inventoryadjustmentproduct";

		public msdyn_inventoryadjustmentproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
