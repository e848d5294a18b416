namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'postfollow' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("postfollow")]
	public partial class PostFollow : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "postfollow";

		public PostFollow() :
				base(EntityLogicalName)
		{
		}
	}
}
