namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'competitorproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitorproduct")]
	public partial class CompetitorProduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "competitorproduct";

		public CompetitorProduct() :
				base(EntityLogicalName)
		{
		}
	}
}
