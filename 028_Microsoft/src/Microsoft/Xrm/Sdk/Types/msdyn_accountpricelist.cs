namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_accountpricelist' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_accountpricelist")]
	public partial class msdyn_accountpricelist : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_accountpricelist";

		public msdyn_accountpricelist() :
				base(EntityLogicalName)
		{
		}
	}
}
