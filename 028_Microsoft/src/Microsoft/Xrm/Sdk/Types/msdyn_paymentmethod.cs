namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_paymentmethod' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_paymentmethod")]
	public partial class msdyn_paymentmethod : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_paymentmethod";

		public msdyn_paymentmethod() :
				base(EntityLogicalName)
		{
		}
	}
}
