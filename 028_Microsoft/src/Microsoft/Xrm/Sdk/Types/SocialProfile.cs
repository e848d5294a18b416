namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'socialprofile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("socialprofile")]
	public partial class SocialProfile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "socialprofile";

		public SocialProfile() :
				base(EntityLogicalName)
		{
		}
	}
}
