namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'salesorderdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesorderdetail")]
	public partial class SalesOrderDetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "salesorderdetail";

		public SalesOrderDetail() :
				base(EntityLogicalName)
		{
		}
	}
}
