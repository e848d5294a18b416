namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'quotedetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quotedetail")]
	public partial class QuoteDetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "quotedetail";

		public QuoteDetail() :
				base(EntityLogicalName)
		{
		}
	}
}
