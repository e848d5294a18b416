namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'externalpartyitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("externalpartyitem")]
	public partial class ExternalPartyItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "externalpartyitem";

		public ExternalPartyItem() :
				base(EntityLogicalName)
		{
		}
	}
}
