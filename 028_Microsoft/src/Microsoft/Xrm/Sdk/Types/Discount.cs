namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'discount' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("discount")]
	public partial class Discount : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "discount";

		public Discount() :
				base(EntityLogicalName)
		{
		}
	}
}
