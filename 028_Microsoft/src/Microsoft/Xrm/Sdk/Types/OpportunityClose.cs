namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'opportunityclose' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunityclose")]
	public partial class OpportunityClose : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "opportunityclose";

		public OpportunityClose() :
				base(EntityLogicalName)
		{
		}
	}
}
