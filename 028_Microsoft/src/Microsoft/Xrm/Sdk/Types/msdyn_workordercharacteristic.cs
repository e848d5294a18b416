namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workordercharacteristic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workordercharacteristic")]
	public partial class msdyn_workordercharacteristic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workordercharacteristic";

		public msdyn_workordercharacteristic() :
				base(EntityLogicalName)
		{
		}
	}
}
