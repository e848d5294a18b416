namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactioncategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactioncategory")]
	public partial class msdyn_transactioncategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactioncategory";

		public msdyn_transactioncategory() :
				base(EntityLogicalName)
		{
		}
	}
}
