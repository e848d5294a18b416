namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sharepointsite' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointsite")]
	public partial class SharePointSite : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sharepointsite";

		public SharePointSite() :
				base(EntityLogicalName)
		{
		}
	}
}
