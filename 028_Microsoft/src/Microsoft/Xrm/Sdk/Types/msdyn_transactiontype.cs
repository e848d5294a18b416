namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactiontype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactiontype")]
	public partial class msdyn_transactiontype : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactiontype";

		public msdyn_transactiontype() :
				base(EntityLogicalName)
		{
		}
	}
}
