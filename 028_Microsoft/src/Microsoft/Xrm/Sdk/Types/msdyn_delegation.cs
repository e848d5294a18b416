namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_delegation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_delegation")]
	public partial class msdyn_delegation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_delegation";

		public msdyn_delegation() :
				base(EntityLogicalName)
		{
		}
	}
}
