namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'salesorder' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesorder")]
	public partial class SalesOrder : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "salesorder";

		public SalesOrder() :
				base(EntityLogicalName)
		{
		}
	}
}
