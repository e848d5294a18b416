namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'campaignactivity' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignactivity")]
	public partial class CampaignActivity : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "campaignactivity";

		public CampaignActivity() :
				base(EntityLogicalName)
		{
		}
	}
}
