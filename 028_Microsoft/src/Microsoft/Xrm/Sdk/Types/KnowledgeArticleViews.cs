namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'knowledgearticleviews' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("knowledgearticleviews")]
	public partial class KnowledgeArticleViews : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "knowledgearticleviews";

		public KnowledgeArticleViews() :
				base(EntityLogicalName)
		{
		}
	}
}
