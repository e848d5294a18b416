namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_requirementstatus' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_requirementstatus")]
	public partial class msdyn_requirementstatus : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_requirementstatus";

		public msdyn_requirementstatus() :
				base(EntityLogicalName)
		{
		}
	}
}
