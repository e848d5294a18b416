namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projecttask' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projecttask")]
	public partial class msdyn_projecttask : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projecttask";

		public msdyn_projecttask() :
				base(EntityLogicalName)
		{
		}
	}
}
