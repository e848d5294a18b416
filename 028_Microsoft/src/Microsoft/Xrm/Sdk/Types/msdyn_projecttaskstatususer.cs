namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projecttaskstatususer' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projecttaskstatususer")]
	public partial class msdyn_projecttaskstatususer : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projecttaskstatususer";

		public msdyn_projecttaskstatususer() :
				base(EntityLogicalName)
		{
		}
	}
}
