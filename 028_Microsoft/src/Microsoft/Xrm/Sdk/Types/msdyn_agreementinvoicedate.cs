namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementinvoicedate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementinvoicedate")]
	public partial class msdyn_agreementinvoicedate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementinvoicedate";

		public msdyn_agreementinvoicedate() :
				base(EntityLogicalName)
		{
		}
	}
}
