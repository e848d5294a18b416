namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workhourtemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workhourtemplate")]
	public partial class msdyn_workhourtemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workhourtemplate";

		public msdyn_workhourtemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
