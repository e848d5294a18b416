namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'leadproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadproduct")]
	public partial class LeadProduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "leadproduct";

		public LeadProduct() :
				base(EntityLogicalName)
		{
		}
	}
}
