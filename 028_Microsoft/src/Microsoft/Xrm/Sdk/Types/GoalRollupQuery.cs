namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'goalrollupquery' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("goalrollupquery")]
	public partial class GoalRollupQuery : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "goalrollupquery";

		public GoalRollupQuery() :
				base(EntityLogicalName)
		{
		}
	}
}
