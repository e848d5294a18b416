namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'bookingstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bookingstatus")]
	public partial class BookingStatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "bookingstatus";

		public BookingStatus() :
				base(EntityLogicalName)
		{
		}
	}
}
