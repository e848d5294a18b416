namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'discounttype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("discounttype")]
	public partial class DiscountType : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "discounttype";

		public DiscountType() :
				base(EntityLogicalName)
		{
		}
	}
}
