namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'userqueryvisualization' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userqueryvisualization")]
	public partial class UserQueryVisualization : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "userqueryvisualization";

		public UserQueryVisualization() :
				base(EntityLogicalName)
		{
		}
	}
}
