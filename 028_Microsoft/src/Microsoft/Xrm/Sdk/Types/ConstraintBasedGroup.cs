namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'constraintbasedgroup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("constraintbasedgroup")]
	public partial class ConstraintBasedGroup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "constraintbasedgroup";

		public ConstraintBasedGroup() :
				base(EntityLogicalName)
		{
		}
	}
}
