namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_timeoffrequest' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_timeoffrequest")]
	public partial class msdyn_timeoffrequest : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_timeoffrequest";

		public msdyn_timeoffrequest() :
				base(EntityLogicalName)
		{
		}
	}
}
