namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sla' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sla")]
	public partial class SLA : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sla";

		public SLA() :
				base(EntityLogicalName)
		{
		}
	}
}
