namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderinvoicingdate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderinvoicingdate")]
	public partial class msdyn_orderinvoicingdate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderinvoicingdate";

		public msdyn_orderinvoicingdate() :
				base(EntityLogicalName)
		{
		}
	}
}
