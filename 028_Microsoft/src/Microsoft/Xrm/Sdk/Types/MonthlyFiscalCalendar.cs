namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'monthlyfiscalcalendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("monthlyfiscalcalendar")]
	public partial class MonthlyFiscalCalendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "monthlyfiscalcalendar";

		public MonthlyFiscalCalendar() :
				base(EntityLogicalName)
		{
		}
	}
}
