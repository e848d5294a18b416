namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'emailsignature' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("emailsignature")]
	public partial class EmailSignature : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "emailsignature";

		public EmailSignature() :
				base(EntityLogicalName)
		{
		}
	}
}
