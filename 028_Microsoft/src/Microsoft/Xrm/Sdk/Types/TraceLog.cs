namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'tracelog' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("tracelog")]
	public partial class TraceLog : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "tracelog";

		public TraceLog() :
				base(EntityLogicalName)
		{
		}
	}
}
