namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_roleutilization' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_roleutilization")]
	public partial class msdyn_roleutilization : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_roleutilization";

		public msdyn_roleutilization() :
				base(EntityLogicalName)
		{
		}
	}
}
