namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'knowledgearticleincident' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("knowledgearticleincident")]
	public partial class KnowledgeArticleIncident : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "knowledgearticleincident";

		public KnowledgeArticleIncident() :
				base(EntityLogicalName)
		{
		}
	}
}
