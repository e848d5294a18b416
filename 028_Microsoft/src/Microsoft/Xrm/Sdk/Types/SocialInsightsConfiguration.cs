namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'socialinsightsconfiguration' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("socialinsightsconfiguration")]
	public partial class SocialInsightsConfiguration : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "socialinsightsconfiguration";

		public SocialInsightsConfiguration() :
				base(EntityLogicalName)
		{
		}
	}
}
