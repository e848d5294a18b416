namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d")]
	public partial class msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d";

		public msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d() :
				base(EntityLogicalName)
		{
		}
	}
}
