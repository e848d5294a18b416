namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderlinetransactioncategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderlinetransactioncategory")]
	public partial class msdyn_orderlinetransactioncategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderlinetransactioncategory";

		public msdyn_orderlinetransactioncategory() :
				base(EntityLogicalName)
		{
		}
	}
}
