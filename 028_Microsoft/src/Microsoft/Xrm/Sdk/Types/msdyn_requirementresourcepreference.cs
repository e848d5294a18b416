namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_requirementresourcepreference' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_requirementresourcepreference")]
	public partial class msdyn_requirementresourcepreference : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_requirementresourcepreference";

		public msdyn_requirementresourcepreference() :
				base(EntityLogicalName)
		{
		}
	}
}
