namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_estimate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_estimate")]
	public partial class msdyn_estimate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_estimate";

		public msdyn_estimate() :
				base(EntityLogicalName)
		{
		}
	}
}
