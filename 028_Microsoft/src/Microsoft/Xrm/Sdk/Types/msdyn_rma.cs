namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rma' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rma")]
	public partial class msdyn_rma : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rma";

		public msdyn_rma() :
				base(EntityLogicalName)
		{
		}
	}
}
