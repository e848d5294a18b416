namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'topicmodelexecutionhistory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("topicmodelexecutionhistory")]
	public partial class TopicModelExecutionHistory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "topicmodelexecutionhistory";

		public TopicModelExecutionHistory() :
				base(EntityLogicalName)
		{
		}
	}
}
