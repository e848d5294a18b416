namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bookingsetupmetadata' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingsetupmetadata")]
	public partial class msdyn_bookingsetupmetadata : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bookingsetupmetadata";

		public msdyn_bookingsetupmetadata() :
				base(EntityLogicalName)
		{
		}
	}
}
