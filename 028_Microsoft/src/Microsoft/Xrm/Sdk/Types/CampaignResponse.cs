namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'campaignresponse' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignresponse")]
	public partial class CampaignResponse : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "campaignresponse";

		public CampaignResponse() :
				base(EntityLogicalName)
		{
		}
	}
}
