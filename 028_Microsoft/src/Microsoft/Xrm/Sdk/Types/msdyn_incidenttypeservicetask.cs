namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_incidenttypeservicetask' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_incidenttypeservicetask")]
	public partial class msdyn_incidenttypeservicetask : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_incidenttypeservicetask";

		public msdyn_incidenttypeservicetask() :
				base(EntityLogicalName)
		{
		}
	}
}
