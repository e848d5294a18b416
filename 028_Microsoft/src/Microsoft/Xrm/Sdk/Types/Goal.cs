namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'goal' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("goal")]
	public partial class Goal : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "goal";

		public Goal() :
				base(EntityLogicalName)
		{
		}
	}
}
