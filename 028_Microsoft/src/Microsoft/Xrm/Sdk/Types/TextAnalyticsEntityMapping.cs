namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'textanalyticsentitymapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("textanalyticsentitymapping")]
	public partial class TextAnalyticsEntityMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "textanalyticsentitymapping";

		public TextAnalyticsEntityMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
