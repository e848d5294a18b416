namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'activitypointer' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("activitypointer")]
	public partial class ActivityPointer : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "activitypointer";

		public ActivityPointer() :
				base(EntityLogicalName)
		{
		}
	}
}
