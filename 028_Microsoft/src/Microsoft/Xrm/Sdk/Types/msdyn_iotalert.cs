namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_iotalert' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_iotalert")]
	public partial class msdyn_iotalert : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_iotalert";

		public msdyn_iotalert() :
				base(EntityLogicalName)
		{
		}
	}
}
