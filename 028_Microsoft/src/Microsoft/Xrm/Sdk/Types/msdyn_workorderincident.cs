namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderincident' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderincident")]
	public partial class msdyn_workorderincident : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderincident";

		public msdyn_workorderincident() :
				base(EntityLogicalName)
		{
		}
	}
}
