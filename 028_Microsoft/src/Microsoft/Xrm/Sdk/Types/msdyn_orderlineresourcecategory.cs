namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderlineresourcecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderlineresourcecategory")]
	public partial class msdyn_orderlineresourcecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderlineresourcecategory";

		public msdyn_orderlineresourcecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
