namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'relationshiprolemap' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("relationshiprolemap")]
	public partial class RelationshipRoleMap : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "relationshiprolemap";

		public RelationshipRoleMap() :
				base(EntityLogicalName)
		{
		}
	}
}
