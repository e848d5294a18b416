namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quoteinvoicingsetup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quoteinvoicingsetup")]
	public partial class msdyn_quoteinvoicingsetup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quoteinvoicingsetup";

		public msdyn_quoteinvoicingsetup() :
				base(EntityLogicalName)
		{
		}
	}
}
