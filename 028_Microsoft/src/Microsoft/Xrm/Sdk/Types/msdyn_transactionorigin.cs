namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_transactionorigin' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_transactionorigin")]
	public partial class msdyn_transactionorigin : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_transactionorigin";

		public msdyn_transactionorigin() :
				base(EntityLogicalName)
		{
		}
	}
}
