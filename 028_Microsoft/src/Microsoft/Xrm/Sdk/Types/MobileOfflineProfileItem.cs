namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mobileofflineprofileitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mobileofflineprofileitem")]
	public partial class MobileOfflineProfileItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mobileofflineprofileitem";

		public MobileOfflineProfileItem() :
				base(EntityLogicalName)
		{
		}
	}
}
