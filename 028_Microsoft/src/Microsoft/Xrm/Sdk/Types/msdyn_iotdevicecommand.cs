namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_iotdevicecommand' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_iotdevicecommand")]
	public partial class msdyn_iotdevicecommand : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_iotdevicecommand";

		public msdyn_iotdevicecommand() :
				base(EntityLogicalName)
		{
		}
	}
}
