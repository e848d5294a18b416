namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'channelproperty' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("channelproperty")]
	public partial class ChannelProperty : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "channelproperty";

		public ChannelProperty() :
				base(EntityLogicalName)
		{
		}
	}
}
