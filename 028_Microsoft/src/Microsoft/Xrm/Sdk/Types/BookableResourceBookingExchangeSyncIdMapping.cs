namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookableresourcebookingexchangesyncidmapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookableresourcebookingexchangesyncidmapping")]
	public partial class BookableResourceBookingExchangeSyncIdMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookableresourcebookingexchangesyncidmapping";

		public BookableResourceBookingExchangeSyncIdMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
