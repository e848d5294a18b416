namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projecttransactioncategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projecttransactioncategory")]
	public partial class msdyn_projecttransactioncategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projecttransactioncategory";

		public msdyn_projecttransactioncategory() :
				base(EntityLogicalName)
		{
		}
	}
}
