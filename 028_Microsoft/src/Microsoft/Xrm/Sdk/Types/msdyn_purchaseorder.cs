namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseorder' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseorder")]
	public partial class msdyn_purchaseorder : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseorder";

		public msdyn_purchaseorder() :
				base(EntityLogicalName)
		{
		}
	}
}
