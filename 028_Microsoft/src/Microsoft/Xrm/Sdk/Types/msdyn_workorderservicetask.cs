namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderservicetask' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderservicetask")]
	public partial class msdyn_workorderservicetask : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderservicetask";

		public msdyn_workorderservicetask() :
				base(EntityLogicalName)
		{
		}
	}
}
