namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sitemap' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sitemap")]
	public partial class SiteMap : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sitemap";

		public SiteMap() :
				base(EntityLogicalName)
		{
		}
	}
}
