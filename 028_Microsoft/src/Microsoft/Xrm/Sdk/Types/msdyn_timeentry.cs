namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_timeentry' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_timeentry")]
	public partial class msdyn_timeentry : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_timeentry";

		public msdyn_timeentry() :
				base(EntityLogicalName)
		{
		}
	}
}
