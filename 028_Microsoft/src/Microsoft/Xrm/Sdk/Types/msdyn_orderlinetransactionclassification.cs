namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_orderlinetransactionclassification' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_orderlinetransactionclassification")]
	public partial class msdyn_orderlinetransactionclassification : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_orderlinetransactionclassification";

		public msdyn_orderlinetransactionclassification() :
				base(EntityLogicalName)
		{
		}
	}
}
