namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'topicmodelconfiguration' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("topicmodelconfiguration")]
	public partial class TopicModelConfiguration : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "topicmodelconfiguration";

		public TopicModelConfiguration() :
				base(EntityLogicalName)
		{
		}
	}
}
