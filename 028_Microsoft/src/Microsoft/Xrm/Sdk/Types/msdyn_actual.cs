namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_actual' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_actual")]
	public partial class msdyn_actual : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_actual";

		public msdyn_actual() :
				base(EntityLogicalName)
		{
		}
	}
}
