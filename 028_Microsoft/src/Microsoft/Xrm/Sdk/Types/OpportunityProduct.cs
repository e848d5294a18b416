namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'opportunityproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunityproduct")]
	public partial class OpportunityProduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "opportunityproduct";

		public OpportunityProduct() :
				base(EntityLogicalName)
		{
		}
	}
}
