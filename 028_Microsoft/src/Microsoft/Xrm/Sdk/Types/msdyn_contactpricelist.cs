namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_contactpricelist' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_contactpricelist")]
	public partial class msdyn_contactpricelist : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_contactpricelist";

		public msdyn_contactpricelist() :
				base(EntityLogicalName)
		{
		}
	}
}
