namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mailbox' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mailbox")]
	public partial class Mailbox : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mailbox";

		public Mailbox() :
				base(EntityLogicalName)
		{
		}
	}
}
