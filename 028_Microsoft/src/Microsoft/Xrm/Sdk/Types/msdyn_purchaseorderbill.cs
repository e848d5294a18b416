namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseorderbill' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseorderbill")]
	public partial class msdyn_purchaseorderbill : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseorderbill";

		public msdyn_purchaseorderbill() :
				base(EntityLogicalName)
		{
		}
	}
}
