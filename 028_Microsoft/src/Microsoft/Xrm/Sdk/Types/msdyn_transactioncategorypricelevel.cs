namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactioncategorypricelevel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactioncategorypricelevel")]
	public partial class msdyn_transactioncategorypricelevel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactioncategorypricelevel";

		public msdyn_transactioncategorypricelevel() :
				base(EntityLogicalName)
		{
		}
	}
}
