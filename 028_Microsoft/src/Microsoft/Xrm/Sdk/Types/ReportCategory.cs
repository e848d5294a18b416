namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'reportcategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("reportcategory")]
	public partial class ReportCategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "reportcategory";

		public ReportCategory() :
				base(EntityLogicalName)
		{
		}
	}
}
