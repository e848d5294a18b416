namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bookingjournal' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingjournal")]
	public partial class msdyn_bookingjournal : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bookingjournal";

		public msdyn_bookingjournal() :
				base(EntityLogicalName)
		{
		}
	}
}
