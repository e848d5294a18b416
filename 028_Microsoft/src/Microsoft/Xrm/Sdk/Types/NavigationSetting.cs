namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'navigationsetting' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("navigationsetting")]
	public partial class NavigationSetting : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "navigationsetting";

		public NavigationSetting() :
				base(EntityLogicalName)
		{
		}
	}
}
