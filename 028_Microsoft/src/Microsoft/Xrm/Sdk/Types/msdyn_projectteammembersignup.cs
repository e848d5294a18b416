namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectteammembersignup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectteammembersignup")]
	public partial class msdyn_projectteammembersignup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectteammembersignup";

		public msdyn_projectteammembersignup() :
				base(EntityLogicalName)
		{
		}
	}
}
