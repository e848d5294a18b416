namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_989e9b1857e24af18787d5143b67523b' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b")]
	public partial class msdyn_bpf_989e9b1857e24af18787d5143b67523b : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_989e9b1857e24af18787d5143b67523b";

		public msdyn_bpf_989e9b1857e24af18787d5143b67523b() :
				base(EntityLogicalName)
		{
		}
	}
}
