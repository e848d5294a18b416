namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementtemplatechannel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementtemplatechannel")]
	public partial class EntitlementTemplateChannel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementtemplatechannel";

		public EntitlementTemplateChannel() :
				base(EntityLogicalName)
		{
		}
	}
}
