namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'timezonerule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("timezonerule")]
	public partial class TimeZoneRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "timezonerule";

		public TimeZoneRule() :
				base(EntityLogicalName)
		{
		}
	}
}
