namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'systemform' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemform")]
	public partial class SystemForm : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "systemform";

		public SystemForm() :
				base(EntityLogicalName)
		{
		}
	}
}
