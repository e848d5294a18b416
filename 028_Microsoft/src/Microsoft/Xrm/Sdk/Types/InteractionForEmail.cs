namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'interactionforemail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("interactionforemail")]
	public partial class InteractionForEmail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "interactionforemail";

		public InteractionForEmail() :
				base(EntityLogicalName)
		{
		}
	}
}
