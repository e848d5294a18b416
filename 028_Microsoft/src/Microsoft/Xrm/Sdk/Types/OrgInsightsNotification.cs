namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'orginsightsnotification' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("orginsightsnotification")]
	public partial class OrgInsightsNotification : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "orginsightsnotification";

		public OrgInsightsNotification() :
				base(EntityLogicalName)
		{
		}
	}
}
