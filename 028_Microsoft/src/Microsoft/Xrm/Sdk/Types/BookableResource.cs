namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresource' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresource")]
	public partial class BookableResource : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresource";

		public BookableResource() :
				base(EntityLogicalName)
		{
		}
	}
}
