namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'fixedmonthlyfiscalcalendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fixedmonthlyfiscalcalendar")]
	public partial class FixedMonthlyFiscalCalendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "fixedmonthlyfiscalcalendar";

		public FixedMonthlyFiscalCalendar() :
				base(EntityLogicalName)
		{
		}
	}
}
