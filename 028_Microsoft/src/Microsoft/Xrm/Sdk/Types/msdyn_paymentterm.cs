namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_paymentterm' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_paymentterm")]
	public partial class msdyn_paymentterm : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_paymentterm";

		public msdyn_paymentterm() :
				base(EntityLogicalName)
		{
		}
	}
}
