namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'expanderevent' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("expanderevent")]
	public partial class ExpanderEvent : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "expanderevent";

		public ExpanderEvent() :
				base(EntityLogicalName)
		{
		}
	}
}
