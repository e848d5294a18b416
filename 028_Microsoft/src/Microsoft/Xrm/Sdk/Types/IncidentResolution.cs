namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'incidentresolution' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("incidentresolution")]
	public partial class IncidentResolution : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "incidentresolution";

		public IncidentResolution() :
				base(EntityLogicalName)
		{
		}
	}
}
