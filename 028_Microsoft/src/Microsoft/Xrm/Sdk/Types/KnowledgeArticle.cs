namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'knowledgearticle' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("knowledgearticle")]
	public partial class KnowledgeArticle : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "knowledgearticle";

		public KnowledgeArticle() :
				base(EntityLogicalName)
		{
		}
	}
}
