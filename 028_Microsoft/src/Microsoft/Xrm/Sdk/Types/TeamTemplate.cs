namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'teamtemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("teamtemplate")]
	public partial class TeamTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "teamtemplate";

		public TeamTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
