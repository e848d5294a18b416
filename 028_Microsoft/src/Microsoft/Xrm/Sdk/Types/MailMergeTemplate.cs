namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'mailmergetemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mailmergetemplate")]
	public partial class MailMergeTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "mailmergetemplate";

		public MailMergeTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
