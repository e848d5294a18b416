namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'topicmodel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("topicmodel")]
	public partial class TopicModel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "topicmodel";

		public TopicModel() :
				base(EntityLogicalName)
		{
		}
	}
}
