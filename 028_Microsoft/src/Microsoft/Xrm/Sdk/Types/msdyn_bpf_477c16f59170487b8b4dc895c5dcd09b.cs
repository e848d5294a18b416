namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b")]
	public partial class msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b";

		public msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b() :
				base(EntityLogicalName)
		{
		}
	}
}
