namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementproducts' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementproducts")]
	public partial class EntitlementProducts : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementproducts";

		public EntitlementProducts() :
				base(EntityLogicalName)
		{
		}
	}
}
