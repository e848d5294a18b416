namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_payment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_payment")]
	public partial class msdyn_payment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_payment";

		public msdyn_payment() :
				base(EntityLogicalName)
		{
		}
	}
}
