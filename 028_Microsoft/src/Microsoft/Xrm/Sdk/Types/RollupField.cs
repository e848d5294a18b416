namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'rollupfield' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("rollupfield")]
	public partial class RollupField : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "rollupfield";

		public RollupField() :
				base(EntityLogicalName)
		{
		}
	}
}
