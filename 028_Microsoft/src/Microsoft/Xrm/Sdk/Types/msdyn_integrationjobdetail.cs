namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_integrationjobdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_integrationjobdetail")]
	public partial class msdyn_integrationjobdetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_integrationjobdetail";

		public msdyn_integrationjobdetail() :
				base(EntityLogicalName)
		{
		}
	}
}
