namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'post' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("post")]
	public partial class Post : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "post";

		public Post() :
				base(EntityLogicalName)
		{
		}
	}
}
