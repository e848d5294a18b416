namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelinetransactionclassification' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelinetransactionclassification")]
	public partial class msdyn_quotelinetransactionclassification : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelinetransactionclassification";

		public msdyn_quotelinetransactionclassification() :
				base(EntityLogicalName)
		{
		}
	}
}
