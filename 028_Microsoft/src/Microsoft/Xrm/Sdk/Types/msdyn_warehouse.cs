namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_warehouse' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_warehouse")]
	public partial class msdyn_warehouse : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_warehouse";

		public msdyn_warehouse() :
				base(EntityLogicalName)
		{
		}
	}
}
