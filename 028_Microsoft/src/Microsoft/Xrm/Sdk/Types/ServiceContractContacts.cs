namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'servicecontractcontacts' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("servicecontractcontacts")]
	public partial class ServiceContractContacts : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "servicecontractcontacts";

		public ServiceContractContacts() :
				base(EntityLogicalName)
		{
		}
	}
}
