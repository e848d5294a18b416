namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'customeropportunityrole' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customeropportunityrole")]
	public partial class CustomerOpportunityRole : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "customeropportunityrole";

		public CustomerOpportunityRole() :
				base(EntityLogicalName)
		{
		}
	}
}
