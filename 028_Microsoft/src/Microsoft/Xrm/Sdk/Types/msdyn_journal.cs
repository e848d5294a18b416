namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_journal' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_journal")]
	public partial class msdyn_journal : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_journal";

		public msdyn_journal() :
				base(EntityLogicalName)
		{
		}
	}
}
