namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderresourcerestriction' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderresourcerestriction")]
	public partial class msdyn_workorderresourcerestriction : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderresourcerestriction";

		public msdyn_workorderresourcerestriction() :
				base(EntityLogicalName)
		{
		}
	}
}
