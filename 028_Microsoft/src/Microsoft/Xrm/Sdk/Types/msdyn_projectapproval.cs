namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectapproval' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectapproval")]
	public partial class msdyn_projectapproval : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectapproval";

		public msdyn_projectapproval() :
				base(EntityLogicalName)
		{
		}
	}
}
