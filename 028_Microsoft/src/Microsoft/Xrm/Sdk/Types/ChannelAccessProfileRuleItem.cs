namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'channelaccessprofileruleitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("channelaccessprofileruleitem")]
	public partial class ChannelAccessProfileRuleItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "channelaccessprofileruleitem";

		public ChannelAccessProfileRuleItem() :
				base(EntityLogicalName)
		{
		}
	}
}
