namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'incident' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("incident")]
	public partial class Incident : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "incident";

		public Incident() :
				base(EntityLogicalName)
		{
		}
	}
}
