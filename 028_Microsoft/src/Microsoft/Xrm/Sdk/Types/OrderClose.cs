namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'orderclose' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("orderclose")]
	public partial class OrderClose : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "orderclose";

		public OrderClose() :
				base(EntityLogicalName)
		{
		}
	}
}
