namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quoteinvoicingproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quoteinvoicingproduct")]
	public partial class msdyn_quoteinvoicingproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quoteinvoicingproduct";

		public msdyn_quoteinvoicingproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
