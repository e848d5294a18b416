namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'emailserverprofile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("emailserverprofile")]
	public partial class EmailServerProfile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "emailserverprofile";

		public EmailServerProfile() :
				base(EntityLogicalName)
		{
		}
	}
}
