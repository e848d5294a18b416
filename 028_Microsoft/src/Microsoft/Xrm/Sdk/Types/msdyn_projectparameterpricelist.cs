namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectparameterpricelist' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectparameterpricelist")]
	public partial class msdyn_projectparameterpricelist : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectparameterpricelist";

		public msdyn_projectparameterpricelist() :
				base(EntityLogicalName)
		{
		}
	}
}
