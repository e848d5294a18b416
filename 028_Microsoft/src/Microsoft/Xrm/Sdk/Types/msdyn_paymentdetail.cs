namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_paymentdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_paymentdetail")]
	public partial class msdyn_paymentdetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_paymentdetail";

		public msdyn_paymentdetail() :
				base(EntityLogicalName)
		{
		}
	}
}
