namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projecttaskdependency' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projecttaskdependency")]
	public partial class msdyn_projecttaskdependency : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projecttaskdependency";

		public msdyn_projecttaskdependency() :
				base(EntityLogicalName)
		{
		}
	}
}
