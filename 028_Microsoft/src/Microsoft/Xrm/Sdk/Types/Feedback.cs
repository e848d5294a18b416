namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'feedback' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("feedback")]
	public partial class Feedback : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "feedback";

		public Feedback() :
				base(EntityLogicalName)
		{
		}
	}
}
