namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workordertype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workordertype")]
	public partial class msdyn_workordertype : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workordertype";

		public msdyn_workordertype() :
				base(EntityLogicalName)
		{
		}
	}
}
