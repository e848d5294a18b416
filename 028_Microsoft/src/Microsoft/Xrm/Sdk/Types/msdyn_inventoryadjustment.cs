namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_inventoryadjustment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_inventoryadjustment")]
	public partial class msdyn_inventoryadjustment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_inventoryadjustment";

		public msdyn_inventoryadjustment() :
				base(EntityLogicalName)
		{
		}
	}
}
