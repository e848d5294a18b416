namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_fieldservicesystemjob' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_fieldservicesystemjob")]
	public partial class msdyn_fieldservicesystemjob : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_fieldservicesystemjob";

		public msdyn_fieldservicesystemjob() :
				base(EntityLogicalName)
		{
		}
	}
}
