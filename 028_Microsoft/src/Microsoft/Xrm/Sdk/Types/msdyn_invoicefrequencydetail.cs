namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_invoicefrequencydetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_invoicefrequencydetail")]
	public partial class msdyn_invoicefrequencydetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_invoicefrequencydetail";

		public msdyn_invoicefrequencydetail() :
				base(EntityLogicalName)
		{
		}
	}
}
