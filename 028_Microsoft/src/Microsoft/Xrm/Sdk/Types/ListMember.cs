namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'listmember' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("listmember")]
	public partial class ListMember : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "listmember";

		public ListMember() :
				base(EntityLogicalName)
		{
		}
	}
}
