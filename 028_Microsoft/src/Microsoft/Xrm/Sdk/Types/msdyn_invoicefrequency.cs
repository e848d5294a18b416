namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_invoicefrequency' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_invoicefrequency")]
	public partial class msdyn_invoicefrequency : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_invoicefrequency";

		public msdyn_invoicefrequency() :
				base(EntityLogicalName)
		{
		}
	}
}
