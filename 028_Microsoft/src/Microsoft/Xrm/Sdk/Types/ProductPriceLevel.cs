namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'productpricelevel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productpricelevel")]
	public partial class ProductPriceLevel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "productpricelevel";

		public ProductPriceLevel() :
				base(EntityLogicalName)
		{
		}
	}
}
