namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementtemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementtemplate")]
	public partial class EntitlementTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementtemplate";

		public EntitlementTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
