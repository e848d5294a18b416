namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'leadtoopportunitysalesprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadtoopportunitysalesprocess")]
	public partial class LeadToOpportunitySalesProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "leadtoopportunitysalesprocess";

		public LeadToOpportunitySalesProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
