namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'channelpropertygroup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("channelpropertygroup")]
	public partial class ChannelPropertyGroup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "channelpropertygroup";

		public ChannelPropertyGroup() :
				base(EntityLogicalName)
		{
		}
	}
}
