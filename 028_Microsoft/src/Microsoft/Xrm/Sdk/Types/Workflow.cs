namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'workflow' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflow")]
	public partial class Workflow : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "workflow";

		public Workflow() :
				base(EntityLogicalName)
		{
		}
	}
}
