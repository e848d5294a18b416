namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'incidentknowledgebaserecord' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("incidentknowledgebaserecord")]
	public partial class IncidentKnowledgeBaseRecord : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "incidentknowledgebaserecord";

		public IncidentKnowledgeBaseRecord() :
				base(EntityLogicalName)
		{
		}
	}
}
