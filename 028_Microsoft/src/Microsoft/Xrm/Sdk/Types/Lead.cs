namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'lead' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("lead")]
	public partial class Lead : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "lead";

		public Lead() :
				base(EntityLogicalName)
		{
		}
	}
}
