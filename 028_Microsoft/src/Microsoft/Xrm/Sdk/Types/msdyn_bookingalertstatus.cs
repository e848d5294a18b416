namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bookingalertstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingalertstatus")]
	public partial class msdyn_bookingalertstatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bookingalertstatus";

		public msdyn_bookingalertstatus() :
				base(EntityLogicalName)
		{
		}
	}
}
