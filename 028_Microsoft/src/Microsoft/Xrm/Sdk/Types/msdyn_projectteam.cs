namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectteam' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectteam")]
	public partial class msdyn_projectteam : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectteam";

		public msdyn_projectteam() :
				base(EntityLogicalName)
		{
		}
	}
}
