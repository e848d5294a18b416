namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_665e73aa18c247d886bfc50499c73b82' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_665e73aa18c247d886bfc50499c73b82")]
	public partial class msdyn_bpf_665e73aa18c247d886bfc50499c73b82 : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_665e73aa18c247d886bfc50499c73b82";

		public msdyn_bpf_665e73aa18c247d886bfc50499c73b82() :
				base(EntityLogicalName)
		{
		}
	}
}
