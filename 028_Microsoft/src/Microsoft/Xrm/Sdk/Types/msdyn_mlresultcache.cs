namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_mlresultcache' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_mlresultcache")]
	public partial class msdyn_mlresultcache : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_mlresultcache";

		public msdyn_mlresultcache() :
				base(EntityLogicalName)
		{
		}
	}
}
