namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'kbarticlecomment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticlecomment")]
	public partial class KbArticleComment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "kbarticlecomment";

		public KbArticleComment() :
				base(EntityLogicalName)
		{
		}
	}
}
