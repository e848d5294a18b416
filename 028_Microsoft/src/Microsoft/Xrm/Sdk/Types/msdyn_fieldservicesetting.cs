namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_fieldservicesetting' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_fieldservicesetting")]
	public partial class msdyn_fieldservicesetting : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_fieldservicesetting";

		public msdyn_fieldservicesetting() :
				base(EntityLogicalName)
		{
		}
	}
}
