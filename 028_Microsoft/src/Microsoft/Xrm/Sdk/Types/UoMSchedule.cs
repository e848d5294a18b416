namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'uomschedule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("uomschedule")]
	public partial class UoMSchedule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "uomschedule";

		public UoMSchedule() :
				base(EntityLogicalName)
		{
		}
	}
}
