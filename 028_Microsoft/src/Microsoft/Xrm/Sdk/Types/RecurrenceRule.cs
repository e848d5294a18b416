namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'recurrencerule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("recurrencerule")]
	public partial class RecurrenceRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "recurrencerule";

		public RecurrenceRule() :
				base(EntityLogicalName)
		{
		}
	}
}
