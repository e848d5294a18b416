namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_opportunitypricelist' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_opportunitypricelist")]
	public partial class msdyn_opportunitypricelist : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_opportunitypricelist";

		public msdyn_opportunitypricelist() :
				base(EntityLogicalName)
		{
		}
	}
}
