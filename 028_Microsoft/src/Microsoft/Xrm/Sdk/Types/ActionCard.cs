namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'actioncard' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("actioncard")]
	public partial class ActionCard : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "actioncard";

		public ActionCard() :
				base(EntityLogicalName)
		{
		}
	}
}
