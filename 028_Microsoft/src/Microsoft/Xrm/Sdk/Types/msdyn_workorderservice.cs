namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderservice' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderservice")]
	public partial class msdyn_workorderservice : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderservice";

		public msdyn_workorderservice() :
				base(EntityLogicalName)
		{
		}
	}
}
