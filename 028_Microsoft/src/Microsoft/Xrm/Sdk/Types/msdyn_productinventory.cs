namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_productinventory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_productinventory")]
	public partial class msdyn_productinventory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_productinventory";

		public msdyn_productinventory() :
				base(EntityLogicalName)
		{
		}
	}
}
