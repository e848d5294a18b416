namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactionconnection' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactionconnection")]
	public partial class msdyn_transactionconnection : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactionconnection";

		public msdyn_transactionconnection() :
				base(EntityLogicalName)
		{
		}
	}
}
