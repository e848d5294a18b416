namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'plugintypestatistic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("plugintypestatistic")]
	public partial class PluginTypeStatistic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "plugintypestatistic";

		public PluginTypeStatistic() :
				base(EntityLogicalName)
		{
		}
	}
}
