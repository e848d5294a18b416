namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'languagelocale' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("languagelocale")]
	public partial class LanguageLocale : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "languagelocale";

		public LanguageLocale() :
				base(EntityLogicalName)
		{
		}
	}
}
