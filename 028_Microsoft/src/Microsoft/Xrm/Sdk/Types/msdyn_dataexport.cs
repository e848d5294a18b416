namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_dataexport' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_dataexport")]
	public partial class msdyn_dataexport : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_dataexport";

		public msdyn_dataexport() :
				base(EntityLogicalName)
		{
		}
	}
}
