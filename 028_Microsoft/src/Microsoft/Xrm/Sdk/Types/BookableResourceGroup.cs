namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcegroup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcegroup")]
	public partial class BookableResourceGroup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcegroup";

		public BookableResourceGroup() :
				base(EntityLogicalName)
		{
		}
	}
}
