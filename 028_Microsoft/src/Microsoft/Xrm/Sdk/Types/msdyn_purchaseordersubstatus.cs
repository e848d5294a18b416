namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_purchaseordersubstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_purchaseordersubstatus")]
	public partial class msdyn_purchaseordersubstatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_purchaseordersubstatus";

		public msdyn_purchaseordersubstatus() :
				base(EntityLogicalName)
		{
		}
	}
}
