namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'list' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("list")]
	public partial class List : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "list";

		public List() :
				base(EntityLogicalName)
		{
		}
	}
}
