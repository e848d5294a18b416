namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'accountleads' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("accountleads")]
	public partial class AccountLeads : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "accountleads";

		public AccountLeads() :
				base(EntityLogicalName)
		{
		}
	}
}
