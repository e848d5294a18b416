namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_inventorytransfer' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_inventorytransfer")]
	public partial class msdyn_inventorytransfer : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_inventorytransfer";

		public msdyn_inventorytransfer() :
				base(EntityLogicalName)
		{
		}
	}
}
