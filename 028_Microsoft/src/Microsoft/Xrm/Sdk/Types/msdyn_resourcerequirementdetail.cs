namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourcerequirementdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequirementdetail")]
	public partial class msdyn_resourcerequirementdetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourcerequirementdetail";

		public msdyn_resourcerequirementdetail() :
				base(EntityLogicalName)
		{
		}
	}
}
