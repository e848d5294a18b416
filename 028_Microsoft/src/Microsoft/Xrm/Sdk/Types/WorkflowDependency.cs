namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'workflowdependency' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflowdependency")]
	public partial class WorkflowDependency : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "workflowdependency";

		public WorkflowDependency() :
				base(EntityLogicalName)
		{
		}
	}
}
