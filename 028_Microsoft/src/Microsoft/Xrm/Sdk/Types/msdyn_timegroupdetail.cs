namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_timegroupdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_timegroupdetail")]
	public partial class msdyn_timegroupdetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_timegroupdetail";

		public msdyn_timegroupdetail() :
				base(EntityLogicalName)
		{
		}
	}
}
