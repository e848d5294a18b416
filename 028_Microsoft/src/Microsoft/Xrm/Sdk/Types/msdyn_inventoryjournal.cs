namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_inventoryjournal' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_inventoryjournal")]
	public partial class msdyn_inventoryjournal : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_inventoryjournal";

		public msdyn_inventoryjournal() :
				base(EntityLogicalName)
		{
		}
	}
}
