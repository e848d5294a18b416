namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'metric' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("metric")]
	public partial class Metric : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "metric";

		public Metric() :
				base(EntityLogicalName)
		{
		}
	}
}
