namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_requirementresourcecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_requirementresourcecategory")]
	public partial class msdyn_requirementresourcecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_requirementresourcecategory";

		public msdyn_requirementresourcecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
