namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelineinvoiceschedule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelineinvoiceschedule")]
	public partial class msdyn_quotelineinvoiceschedule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelineinvoiceschedule";

		public msdyn_quotelineinvoiceschedule() :
				base(EntityLogicalName)
		{
		}
	}
}
