namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'channelaccessprofilerule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("channelaccessprofilerule")]
	public partial class ChannelAccessProfileRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "channelaccessprofilerule";

		public ChannelAccessProfileRule() :
				base(EntityLogicalName)
		{
		}
	}
}
