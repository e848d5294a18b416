namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_priority' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_priority")]
	public partial class msdyn_priority : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_priority";

		public msdyn_priority() :
				base(EntityLogicalName)
		{
		}
	}
}
