namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'quote' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quote")]
	public partial class Quote : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "quote";

		public Quote() :
				base(EntityLogicalName)
		{
		}
	}
}
