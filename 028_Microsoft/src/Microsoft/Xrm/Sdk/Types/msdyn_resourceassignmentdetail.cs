namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourceassignmentdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourceassignmentdetail")]
	public partial class msdyn_resourceassignmentdetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourceassignmentdetail";

		public msdyn_resourceassignmentdetail() :
				base(EntityLogicalName)
		{
		}
	}
}
