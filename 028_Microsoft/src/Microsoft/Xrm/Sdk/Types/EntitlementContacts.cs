namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlementcontacts' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlementcontacts")]
	public partial class EntitlementContacts : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlementcontacts";

		public EntitlementContacts() :
				base(EntityLogicalName)
		{
		}
	}
}
