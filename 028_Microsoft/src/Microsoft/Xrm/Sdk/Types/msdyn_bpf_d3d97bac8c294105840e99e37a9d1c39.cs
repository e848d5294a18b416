namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39")]
	public partial class msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39";

		public msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39() :
				base(EntityLogicalName)
		{
		}
	}
}
