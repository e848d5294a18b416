namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_integrationjob' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_integrationjob")]
	public partial class msdyn_integrationjob : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_integrationjob";

		public msdyn_integrationjob() :
				base(EntityLogicalName)
		{
		}
	}
}
