namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3")]
	public partial class msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3";

		public msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3() :
				base(EntityLogicalName)
		{
		}
	}
}
