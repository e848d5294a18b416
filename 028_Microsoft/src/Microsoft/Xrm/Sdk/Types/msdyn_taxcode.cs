namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_taxcode' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_taxcode")]
	public partial class msdyn_taxcode : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_taxcode";

		public msdyn_taxcode() :
				base(EntityLogicalName)
		{
		}
	}
}
