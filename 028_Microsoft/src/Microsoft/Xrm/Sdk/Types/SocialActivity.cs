namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'socialactivity' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("socialactivity")]
	public partial class SocialActivity : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "socialactivity";

		public SocialActivity() :
				base(EntityLogicalName)
		{
		}
	}
}
