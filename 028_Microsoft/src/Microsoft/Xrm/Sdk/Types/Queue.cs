namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'queue' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("queue")]
	public partial class Queue : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "queue";

		public Queue() :
				base(EntityLogicalName)
		{
		}
	}
}
