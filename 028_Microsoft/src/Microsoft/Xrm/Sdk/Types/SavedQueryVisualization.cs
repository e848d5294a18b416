namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'savedqueryvisualization' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("savedqueryvisualization")]
	public partial class SavedQueryVisualization : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "savedqueryvisualization";

		public SavedQueryVisualization() :
				base(EntityLogicalName)
		{
		}
	}
}
