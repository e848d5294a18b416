namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcebookingheader' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcebookingheader")]
	public partial class BookableResourceBookingHeader : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcebookingheader";

		public BookableResourceBookingHeader() :
				base(EntityLogicalName)
		{
		}
	}
}
