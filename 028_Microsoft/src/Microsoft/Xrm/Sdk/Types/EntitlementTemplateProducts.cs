namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementtemplateproducts' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementtemplateproducts")]
	public partial class EntitlementTemplateProducts : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementtemplateproducts";

		public EntitlementTemplateProducts() :
				base(EntityLogicalName)
		{
		}
	}
}
