namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'translationprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("translationprocess")]
	public partial class TranslationProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "translationprocess";

		public TranslationProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
