namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'businessunitnewsarticle' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("businessunitnewsarticle")]
	public partial class BusinessUnitNewsArticle : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "businessunitnewsarticle";

		public BusinessUnitNewsArticle() :
				base(EntityLogicalName)
		{
		}
	}
}
