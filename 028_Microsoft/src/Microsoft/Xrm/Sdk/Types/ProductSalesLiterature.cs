namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'productsalesliterature' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productsalesliterature")]
	public partial class ProductSalesLiterature : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "productsalesliterature";

		public ProductSalesLiterature() :
				base(EntityLogicalName)
		{
		}
	}
}
