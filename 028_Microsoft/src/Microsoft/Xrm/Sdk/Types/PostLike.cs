namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'postlike' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("postlike")]
	public partial class PostLike : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "postlike";

		public PostLike() :
				base(EntityLogicalName)
		{
		}
	}
}
