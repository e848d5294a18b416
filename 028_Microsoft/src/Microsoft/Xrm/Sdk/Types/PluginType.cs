namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'plugintype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("plugintype")]
	public partial class PluginType : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "plugintype";

		public PluginType() :
				base(EntityLogicalName)
		{
		}
	}
}
