namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mailboxstatistics' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mailboxstatistics")]
	public partial class MailboxStatistics : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mailboxstatistics";

		public MailboxStatistics() :
				base(EntityLogicalName)
		{
		}
	}
}
