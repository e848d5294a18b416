namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bookingchange' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingchange")]
	public partial class msdyn_bookingchange : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bookingchange";

		public msdyn_bookingchange() :
				base(EntityLogicalName)
		{
		}
	}
}
