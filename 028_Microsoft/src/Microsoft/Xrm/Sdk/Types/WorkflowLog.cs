namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'workflowlog' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflowlog")]
	public partial class WorkflowLog : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "workflowlog";

		public WorkflowLog() :
				base(EntityLogicalName)
		{
		}
	}
}
