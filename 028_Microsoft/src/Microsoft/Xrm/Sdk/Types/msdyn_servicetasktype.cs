namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_servicetasktype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_servicetasktype")]
	public partial class msdyn_servicetasktype : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_servicetasktype";

		public msdyn_servicetasktype() :
				base(EntityLogicalName)
		{
		}
	}
}
