namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mobileofflineprofileitemassociation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mobileofflineprofileitemassociation")]
	public partial class MobileOfflineProfileItemAssociation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mobileofflineprofileitemassociation";

		public MobileOfflineProfileItemAssociation() :
				base(EntityLogicalName)
		{
		}
	}
}
