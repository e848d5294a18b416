namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'postcomment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("postcomment")]
	public partial class PostComment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "postcomment";

		public PostComment() :
				base(EntityLogicalName)
		{
		}
	}
}
