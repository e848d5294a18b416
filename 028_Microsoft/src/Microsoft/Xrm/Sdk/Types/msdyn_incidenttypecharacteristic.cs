namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_incidenttypecharacteristic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_incidenttypecharacteristic")]
	public partial class msdyn_incidenttypecharacteristic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_incidenttypecharacteristic";

		public msdyn_incidenttypecharacteristic() :
				base(EntityLogicalName)
		{
		}
	}
}
