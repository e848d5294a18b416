namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'product' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("product")]
	public partial class Product : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "product";

		public Product() :
				base(EntityLogicalName)
		{
		}
	}
}
