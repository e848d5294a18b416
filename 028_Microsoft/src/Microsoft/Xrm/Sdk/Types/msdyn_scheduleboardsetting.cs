namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_scheduleboardsetting' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_scheduleboardsetting")]
	public partial class msdyn_scheduleboardsetting : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_scheduleboardsetting";

		public msdyn_scheduleboardsetting() :
				base(EntityLogicalName)
		{
		}
	}
}
