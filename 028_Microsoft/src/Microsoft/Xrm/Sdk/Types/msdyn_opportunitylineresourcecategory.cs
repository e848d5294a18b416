namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_opportunitylineresourcecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_opportunitylineresourcecategory")]
	public partial class msdyn_opportunitylineresourcecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_opportunitylineresourcecategory";

		public msdyn_opportunitylineresourcecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
