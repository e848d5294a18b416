namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_incidenttypeproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_incidenttypeproduct")]
	public partial class msdyn_incidenttypeproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_incidenttypeproduct";

		public msdyn_incidenttypeproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
