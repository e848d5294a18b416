namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_expensereceipt' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_expensereceipt")]
	public partial class msdyn_expensereceipt : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_expensereceipt";

		public msdyn_expensereceipt() :
				base(EntityLogicalName)
		{
		}
	}
}
