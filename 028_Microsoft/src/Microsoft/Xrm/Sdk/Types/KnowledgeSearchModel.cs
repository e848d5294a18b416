namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'knowledgesearchmodel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("knowledgesearchmodel")]
	public partial class KnowledgeSearchModel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "knowledgesearchmodel";

		public KnowledgeSearchModel() :
				base(EntityLogicalName)
		{
		}
	}
}
