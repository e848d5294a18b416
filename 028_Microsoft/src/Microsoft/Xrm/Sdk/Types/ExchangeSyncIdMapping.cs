namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'exchangesyncidmapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("exchangesyncidmapping")]
	public partial class ExchangeSyncIdMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "exchangesyncidmapping";

		public ExchangeSyncIdMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
