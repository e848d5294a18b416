namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_userworkhistory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_userworkhistory")]
	public partial class msdyn_userworkhistory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_userworkhistory";

		public msdyn_userworkhistory() :
				base(EntityLogicalName)
		{
		}
	}
}
