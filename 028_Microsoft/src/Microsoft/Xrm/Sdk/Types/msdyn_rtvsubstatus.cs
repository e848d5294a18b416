namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rtvsubstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rtvsubstatus")]
	public partial class msdyn_rtvsubstatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rtvsubstatus";

		public msdyn_rtvsubstatus() :
				base(EntityLogicalName)
		{
		}
	}
}
