namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelineresourcecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelineresourcecategory")]
	public partial class msdyn_quotelineresourcecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelineresourcecategory";

		public msdyn_quotelineresourcecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
