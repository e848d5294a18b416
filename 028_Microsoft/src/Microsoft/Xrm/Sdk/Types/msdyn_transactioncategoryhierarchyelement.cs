namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactioncategoryhierarchyelement' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactioncategoryhierarchyelement")]
	public partial class msdyn_transactioncategoryhierarchyelement : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactioncategoryhierarchyelement";

		public msdyn_transactioncategoryhierarchyelement() :
				base(EntityLogicalName)
		{
		}
	}
}
