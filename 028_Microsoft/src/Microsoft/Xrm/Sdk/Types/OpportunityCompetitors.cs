namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'opportunitycompetitors' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunitycompetitors")]
	public partial class OpportunityCompetitors : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "opportunitycompetitors";

		public OpportunityCompetitors() :
				base(EntityLogicalName)
		{
		}
	}
}
