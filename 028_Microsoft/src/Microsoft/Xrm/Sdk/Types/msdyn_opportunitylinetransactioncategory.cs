namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_opportunitylinetransactioncategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_opportunitylinetransactioncategory")]
	public partial class msdyn_opportunitylinetransactioncategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_opportunitylinetransactioncategory";

		public msdyn_opportunitylinetransactioncategory() :
				base(EntityLogicalName)
		{
		}
	}
}
