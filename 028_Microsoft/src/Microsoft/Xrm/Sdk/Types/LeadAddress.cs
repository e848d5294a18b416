namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'leadaddress' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadaddress")]
	public partial class LeadAddress : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "leadaddress";

		public LeadAddress() :
				base(EntityLogicalName)
		{
		}
	}
}
