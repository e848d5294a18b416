namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelinetransactioncategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelinetransactioncategory")]
	public partial class msdyn_quotelinetransactioncategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelinetransactioncategory";

		public msdyn_quotelinetransactioncategory() :
				base(EntityLogicalName)
		{
		}
	}
}
