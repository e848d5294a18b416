namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contactleads' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactleads")]
	public partial class ContactLeads : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contactleads";

		public ContactLeads() :
				base(EntityLogicalName)
		{
		}
	}
}
