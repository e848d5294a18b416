namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderinvoicingsetupdate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderinvoicingsetupdate")]
	public partial class msdyn_orderinvoicingsetupdate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderinvoicingsetupdate";

		public msdyn_orderinvoicingsetupdate() :
				base(EntityLogicalName)
		{
		}
	}
}
