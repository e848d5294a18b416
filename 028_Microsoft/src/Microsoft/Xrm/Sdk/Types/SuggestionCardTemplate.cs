namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'suggestioncardtemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("suggestioncardtemplate")]
	public partial class SuggestionCardTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "suggestioncardtemplate";

		public SuggestionCardTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
