namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'usersettings' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("usersettings")]
	public partial class UserSettings : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "usersettings";

		public UserSettings() :
				base(EntityLogicalName)
		{
		}
	}
}
