namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_findworkevent' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_findworkevent")]
	public partial class msdyn_findworkevent : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_findworkevent";

		public msdyn_findworkevent() :
				base(EntityLogicalName)
		{
		}
	}
}
