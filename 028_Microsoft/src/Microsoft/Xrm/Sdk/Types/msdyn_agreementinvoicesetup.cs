namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementinvoicesetup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementinvoicesetup")]
	public partial class msdyn_agreementinvoicesetup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementinvoicesetup";

		public msdyn_agreementinvoicesetup() :
				base(EntityLogicalName)
		{
		}
	}
}
