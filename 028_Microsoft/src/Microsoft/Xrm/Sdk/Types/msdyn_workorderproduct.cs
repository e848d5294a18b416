namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderproduct")]
	public partial class msdyn_workorderproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderproduct";

		public msdyn_workorderproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
