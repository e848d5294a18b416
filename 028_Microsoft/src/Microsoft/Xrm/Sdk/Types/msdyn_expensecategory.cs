namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_expensecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_expensecategory")]
	public partial class msdyn_expensecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_expensecategory";

		public msdyn_expensecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
