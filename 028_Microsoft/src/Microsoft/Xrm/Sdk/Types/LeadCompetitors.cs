namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'leadcompetitors' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadcompetitors")]
	public partial class LeadCompetitors : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "leadcompetitors";

		public LeadCompetitors() :
				base(EntityLogicalName)
		{
		}
	}
}
