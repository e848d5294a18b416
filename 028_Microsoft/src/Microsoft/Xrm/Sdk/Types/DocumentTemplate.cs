namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'documenttemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("documenttemplate")]
	public partial class DocumentTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "documenttemplate";

		public DocumentTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
