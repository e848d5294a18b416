namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'campaignactivityitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignactivityitem")]
	public partial class CampaignActivityItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "campaignactivityitem";

		public CampaignActivityItem() :
				base(EntityLogicalName)
		{
		}
	}
}
