namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'semiannualfiscalcalendar' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("semiannualfiscalcalendar")]
	public partial class SemiAnnualFiscalCalendar : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "semiannualfiscalcalendar";

		public SemiAnnualFiscalCalendar() :
				base(EntityLogicalName)
		{
		}
	}
}
