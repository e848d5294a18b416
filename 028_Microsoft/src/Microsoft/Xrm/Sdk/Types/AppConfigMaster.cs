namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'appconfigmaster' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appconfigmaster")]
	public partial class AppConfigMaster : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "appconfigmaster";

		public AppConfigMaster() :
				base(EntityLogicalName)
		{
		}
	}
}
