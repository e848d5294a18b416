namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_postconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_postconfig")]
	public partial class msdyn_PostConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_postconfig";

		public msdyn_PostConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
