namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactioncategoryclassification' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactioncategoryclassification")]
	public partial class msdyn_transactioncategoryclassification : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactioncategoryclassification";

		public msdyn_transactioncategoryclassification() :
				base(EntityLogicalName)
		{
		}
	}
}
