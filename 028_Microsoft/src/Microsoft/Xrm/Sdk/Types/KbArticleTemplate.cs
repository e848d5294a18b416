namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'kbarticletemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticletemplate")]
	public partial class KbArticleTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "kbarticletemplate";

		public KbArticleTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
