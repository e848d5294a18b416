namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderinvoicingsetup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderinvoicingsetup")]
	public partial class msdyn_orderinvoicingsetup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderinvoicingsetup";

		public msdyn_orderinvoicingsetup() :
				base(EntityLogicalName)
		{
		}
	}
}
