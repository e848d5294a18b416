namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_wallsavedqueryusersettings' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_wallsavedqueryusersettings")]
	public partial class msdyn_wallsavedqueryusersettings : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_wallsavedqueryusersettings";

		public msdyn_wallsavedqueryusersettings() :
				base(EntityLogicalName)
		{
		}
	}
}
