namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'productassociation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productassociation")]
	public partial class ProductAssociation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "productassociation";

		public ProductAssociation() :
				base(EntityLogicalName)
		{
		}
	}
}
