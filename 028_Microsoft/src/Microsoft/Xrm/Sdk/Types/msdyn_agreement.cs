namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreement' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreement")]
	public partial class msdyn_agreement : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreement";

		public msdyn_agreement() :
				base(EntityLogicalName)
		{
		}
	}
}
