namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'campaignitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignitem")]
	public partial class CampaignItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "campaignitem";

		public CampaignItem() :
				base(EntityLogicalName)
		{
		}
	}
}
