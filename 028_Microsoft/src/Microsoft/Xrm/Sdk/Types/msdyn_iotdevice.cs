namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_iotdevice' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_iotdevice")]
	public partial class msdyn_iotdevice : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_iotdevice";

		public msdyn_iotdevice() :
				base(EntityLogicalName)
		{
		}
	}
}
