namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelinetransaction' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelinetransaction")]
	public partial class msdyn_quotelinetransaction : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelinetransaction";

		public msdyn_quotelinetransaction() :
				base(EntityLogicalName)
		{
		}
	}
}
