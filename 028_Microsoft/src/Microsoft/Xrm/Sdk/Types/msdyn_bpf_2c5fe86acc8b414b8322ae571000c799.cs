namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_2c5fe86acc8b414b8322ae571000c799' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799")]
	public partial class msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_2c5fe86acc8b414b8322ae571000c799";

		public msdyn_bpf_2c5fe86acc8b414b8322ae571000c799() :
				base(EntityLogicalName)
		{
		}
	}
}
