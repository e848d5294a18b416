namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'externalparty' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("externalparty")]
	public partial class ExternalParty : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "externalparty";

		public ExternalParty() :
				base(EntityLogicalName)
		{
		}
	}
}
