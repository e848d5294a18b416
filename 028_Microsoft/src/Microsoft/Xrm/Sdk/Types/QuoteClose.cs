namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'quoteclose' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quoteclose")]
	public partial class QuoteClose : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "quoteclose";

		public QuoteClose() :
				base(EntityLogicalName)
		{
		}
	}
}
