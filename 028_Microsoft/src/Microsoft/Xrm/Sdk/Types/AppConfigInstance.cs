namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'appconfiginstance' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appconfiginstance")]
	public partial class AppConfigInstance : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "appconfiginstance";

		public AppConfigInstance() :
				base(EntityLogicalName)
		{
		}
	}
}
