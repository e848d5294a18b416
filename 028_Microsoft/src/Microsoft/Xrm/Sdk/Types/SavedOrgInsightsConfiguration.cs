namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'savedorginsightsconfiguration' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("savedorginsightsconfiguration")]
	public partial class SavedOrgInsightsConfiguration : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "savedorginsightsconfiguration";

		public SavedOrgInsightsConfiguration() :
				base(EntityLogicalName)
		{
		}
	}
}
