namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'invoicedetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("invoicedetail")]
	public partial class InvoiceDetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "invoicedetail";

		public InvoiceDetail() :
				base(EntityLogicalName)
		{
		}
	}
}
