namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'personaldocumenttemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("personaldocumenttemplate")]
	public partial class PersonalDocumentTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "personaldocumenttemplate";

		public PersonalDocumentTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
