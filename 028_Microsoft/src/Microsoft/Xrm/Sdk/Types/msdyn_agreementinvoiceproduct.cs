namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementinvoiceproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementinvoiceproduct")]
	public partial class msdyn_agreementinvoiceproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementinvoiceproduct";

		public msdyn_agreementinvoiceproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
