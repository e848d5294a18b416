namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_postalbum' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_postalbum")]
	public partial class msdyn_PostAlbum : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_postalbum";

		public msdyn_PostAlbum() :
				base(EntityLogicalName)
		{
		}
	}
}
