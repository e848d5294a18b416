namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'appconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appconfig")]
	public partial class AppConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "appconfig";

		public AppConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
