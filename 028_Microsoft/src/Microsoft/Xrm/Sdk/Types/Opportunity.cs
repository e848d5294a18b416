namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'opportunity' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunity")]
	public partial class Opportunity : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "opportunity";

		public Opportunity() :
				base(EntityLogicalName)
		{
		}
	}
}
