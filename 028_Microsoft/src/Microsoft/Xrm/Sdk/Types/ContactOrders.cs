namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contactorders' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactorders")]
	public partial class ContactOrders : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contactorders";

		public ContactOrders() :
				base(EntityLogicalName)
		{
		}
	}
}
