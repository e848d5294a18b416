namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'cardtype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("cardtype")]
	public partial class CardType : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "cardtype";

		public CardType() :
				base(EntityLogicalName)
		{
		}
	}
}
