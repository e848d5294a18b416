namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelinescheduleofvalue' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelinescheduleofvalue")]
	public partial class msdyn_quotelinescheduleofvalue : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelinescheduleofvalue";

		public msdyn_quotelinescheduleofvalue() :
				base(EntityLogicalName)
		{
		}
	}
}
