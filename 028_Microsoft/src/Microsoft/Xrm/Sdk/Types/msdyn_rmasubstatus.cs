namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rmasubstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rmasubstatus")]
	public partial class msdyn_rmasubstatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rmasubstatus";

		public msdyn_rmasubstatus() :
				base(EntityLogicalName)
		{
		}
	}
}
