namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_incidenttype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_incidenttype")]
	public partial class msdyn_incidenttype : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_incidenttype";

		public msdyn_incidenttype() :
				base(EntityLogicalName)
		{
		}
	}
}
