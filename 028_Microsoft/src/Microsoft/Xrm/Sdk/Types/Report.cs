namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'report' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("report")]
	public partial class Report : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "report";

		public Report() :
				base(EntityLogicalName)
		{
		}
	}
}
