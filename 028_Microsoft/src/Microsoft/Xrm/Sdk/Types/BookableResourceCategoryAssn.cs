namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcecategoryassn' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcecategoryassn")]
	public partial class BookableResourceCategoryAssn : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcecategoryassn";

		public BookableResourceCategoryAssn() :
				base(EntityLogicalName)
		{
		}
	}
}
