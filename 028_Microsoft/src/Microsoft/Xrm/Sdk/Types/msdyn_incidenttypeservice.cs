namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_incidenttypeservice' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_incidenttypeservice")]
	public partial class msdyn_incidenttypeservice : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_incidenttypeservice";

		public msdyn_incidenttypeservice() :
				base(EntityLogicalName)
		{
		}
	}
}
