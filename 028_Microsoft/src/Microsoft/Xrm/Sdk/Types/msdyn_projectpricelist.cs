namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectpricelist' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectpricelist")]
	public partial class msdyn_projectpricelist : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectpricelist";

		public msdyn_projectpricelist() :
				base(EntityLogicalName)
		{
		}
	}
}
