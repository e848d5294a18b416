namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_wallsavedquery' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_wallsavedquery")]
	public partial class msdyn_wallsavedquery : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_wallsavedquery";

		public msdyn_wallsavedquery() :
				base(EntityLogicalName)
		{
		}
	}
}
