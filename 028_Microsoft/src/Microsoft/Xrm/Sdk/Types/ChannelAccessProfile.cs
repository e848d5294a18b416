namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'channelaccessprofile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("channelaccessprofile")]
	public partial class ChannelAccessProfile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "channelaccessprofile";

		public ChannelAccessProfile() :
				base(EntityLogicalName)
		{
		}
	}
}
