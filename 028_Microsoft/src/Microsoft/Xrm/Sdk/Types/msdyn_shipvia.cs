namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_shipvia' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_shipvia")]
	public partial class msdyn_shipvia : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_shipvia";

		public msdyn_shipvia() :
				base(EntityLogicalName)
		{
		}
	}
}
