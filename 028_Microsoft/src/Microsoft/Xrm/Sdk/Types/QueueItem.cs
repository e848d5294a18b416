namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'queueitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("queueitem")]
	public partial class QueueItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "queueitem";

		public QueueItem() :
				base(EntityLogicalName)
		{
		}
	}
}
