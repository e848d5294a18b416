namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'productsubstitute' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productsubstitute")]
	public partial class ProductSubstitute : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "productsubstitute";

		public ProductSubstitute() :
				base(EntityLogicalName)
		{
		}
	}
}
