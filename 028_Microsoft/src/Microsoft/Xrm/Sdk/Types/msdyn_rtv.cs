namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rtv' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rtv")]
	public partial class msdyn_rtv : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rtv";

		public msdyn_rtv() :
				base(EntityLogicalName)
		{
		}
	}
}
