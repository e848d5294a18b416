namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'competitorsalesliterature' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitorsalesliterature")]
	public partial class CompetitorSalesLiterature : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "competitorsalesliterature";

		public CompetitorSalesLiterature() :
				base(EntityLogicalName)
		{
		}
	}
}
