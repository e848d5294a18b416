namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sharepointdocumentlocation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointdocumentlocation")]
	public partial class SharePointDocumentLocation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sharepointdocumentlocation";

		public SharePointDocumentLocation() :
				base(EntityLogicalName)
		{
		}
	}
}
