namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_journalline' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_journalline")]
	public partial class msdyn_journalline : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_journalline";

		public msdyn_journalline() :
				base(EntityLogicalName)
		{
		}
	}
}
