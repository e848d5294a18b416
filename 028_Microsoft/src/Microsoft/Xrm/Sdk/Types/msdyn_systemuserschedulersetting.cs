namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_systemuserschedulersetting' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_systemuserschedulersetting")]
	public partial class msdyn_systemuserschedulersetting : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_systemuserschedulersetting";

		public msdyn_systemuserschedulersetting() :
				base(EntityLogicalName)
		{
		}
	}
}
