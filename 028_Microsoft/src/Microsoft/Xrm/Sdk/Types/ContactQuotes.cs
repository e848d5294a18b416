namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contactquotes' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactquotes")]
	public partial class ContactQuotes : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contactquotes";

		public ContactQuotes() :
				base(EntityLogicalName)
		{
		}
	}
}
