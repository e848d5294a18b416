namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcecategory")]
	public partial class BookableResourceCategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcecategory";

		public BookableResourceCategory() :
				base(EntityLogicalName)
		{
		}
	}
}
