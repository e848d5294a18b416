namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_fact' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_fact")]
	public partial class msdyn_fact : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_fact";

		public msdyn_fact() :
				base(EntityLogicalName)
		{
		}
	}
}
