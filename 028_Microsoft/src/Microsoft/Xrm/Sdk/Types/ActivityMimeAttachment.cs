namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'activitymimeattachment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("activitymimeattachment")]
	public partial class ActivityMimeAttachment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "activitymimeattachment";

		public ActivityMimeAttachment() :
				base(EntityLogicalName)
		{
		}
	}
}
