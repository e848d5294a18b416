namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_invoicelinetransaction' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_invoicelinetransaction")]
	public partial class msdyn_invoicelinetransaction : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_invoicelinetransaction";

		public msdyn_invoicelinetransaction() :
				base(EntityLogicalName)
		{
		}
	}
}
