namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'kbarticle' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticle")]
	public partial class KbArticle : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "kbarticle";

		public KbArticle() :
				base(EntityLogicalName)
		{
		}
	}
}
