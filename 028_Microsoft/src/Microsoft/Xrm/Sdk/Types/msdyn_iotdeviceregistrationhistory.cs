namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_iotdeviceregistrationhistory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_iotdeviceregistrationhistory")]
	public partial class msdyn_iotdeviceregistrationhistory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_iotdeviceregistrationhistory";

		public msdyn_iotdeviceregistrationhistory() :
				base(EntityLogicalName)
		{
		}
	}
}
