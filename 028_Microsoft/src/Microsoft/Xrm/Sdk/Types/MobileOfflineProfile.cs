namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mobileofflineprofile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mobileofflineprofile")]
	public partial class MobileOfflineProfile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mobileofflineprofile";

		public MobileOfflineProfile() :
				base(EntityLogicalName)
		{
		}
	}
}
