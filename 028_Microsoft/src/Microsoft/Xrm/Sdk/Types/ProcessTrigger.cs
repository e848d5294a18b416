namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'processtrigger' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("processtrigger")]
	public partial class ProcessTrigger : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "processtrigger";

		public ProcessTrigger() :
				base(EntityLogicalName)
		{
		}
	}
}
