namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'importjob' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importjob")]
	public partial class ImportJob : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "importjob";

		public ImportJob() :
				base(EntityLogicalName)
		{
		}
	}
}
