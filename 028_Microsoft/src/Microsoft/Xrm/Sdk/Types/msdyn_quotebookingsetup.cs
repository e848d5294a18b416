namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotebookingsetup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotebookingsetup")]
	public partial class msdyn_quotebookingsetup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotebookingsetup";

		public msdyn_quotebookingsetup() :
				base(EntityLogicalName)
		{
		}
	}
}
