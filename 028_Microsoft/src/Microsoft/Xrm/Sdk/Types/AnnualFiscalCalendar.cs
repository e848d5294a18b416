namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'annualfiscalcalendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("annualfiscalcalendar")]
	public partial class AnnualFiscalCalendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "annualfiscalcalendar";

		public AnnualFiscalCalendar() :
				base(EntityLogicalName)
		{
		}
	}
}
