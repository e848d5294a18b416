namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_project' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_project")]
	public partial class msdyn_project : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_project";

		public msdyn_project() :
				base(EntityLogicalName)
		{
		}
	}
}
