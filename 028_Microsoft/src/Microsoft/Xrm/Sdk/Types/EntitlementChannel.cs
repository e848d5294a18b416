namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementchannel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementchannel")]
	public partial class EntitlementChannel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementchannel";

		public EntitlementChannel() :
				base(EntityLogicalName)
		{
		}
	}
}
