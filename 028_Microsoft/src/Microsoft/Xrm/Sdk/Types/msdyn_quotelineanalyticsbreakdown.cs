namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotelineanalyticsbreakdown' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotelineanalyticsbreakdown")]
	public partial class msdyn_quotelineanalyticsbreakdown : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotelineanalyticsbreakdown";

		public msdyn_quotelineanalyticsbreakdown() :
				base(EntityLogicalName)
		{
		}
	}
}
