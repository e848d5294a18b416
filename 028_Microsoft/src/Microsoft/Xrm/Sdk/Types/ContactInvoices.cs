namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contactinvoices' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactinvoices")]
	public partial class ContactInvoices : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contactinvoices";

		public ContactInvoices() :
				base(EntityLogicalName)
		{
		}
	}
}
