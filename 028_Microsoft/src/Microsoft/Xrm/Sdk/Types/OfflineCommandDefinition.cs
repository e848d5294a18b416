namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'offlinecommanddefinition' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("offlinecommanddefinition")]
	public partial class OfflineCommandDefinition : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "offlinecommanddefinition";

		public OfflineCommandDefinition() :
				base(EntityLogicalName)
		{
		}
	}
}
