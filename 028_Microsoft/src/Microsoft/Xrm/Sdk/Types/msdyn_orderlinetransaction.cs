namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderlinetransaction' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderlinetransaction")]
	public partial class msdyn_orderlinetransaction : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderlinetransaction";

		public msdyn_orderlinetransaction() :
				base(EntityLogicalName)
		{
		}
	}
}
