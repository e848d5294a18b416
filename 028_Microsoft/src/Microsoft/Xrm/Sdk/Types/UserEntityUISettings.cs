namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'userentityuisettings' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userentityuisettings")]
	public partial class UserEntityUISettings : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "userentityuisettings";

		public UserEntityUISettings() :
				base(EntityLogicalName)
		{
		}
	}
}
