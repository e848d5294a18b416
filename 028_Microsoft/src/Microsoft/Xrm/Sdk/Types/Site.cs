namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'site' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("site")]
	public partial class Site : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "site";

		public Site() :
				base(EntityLogicalName)
		{
		}
	}
}
