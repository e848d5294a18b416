namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_timegroup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_timegroup")]
	public partial class msdyn_timegroup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_timegroup";

		public msdyn_timegroup() :
				base(EntityLogicalName)
		{
		}
	}
}
